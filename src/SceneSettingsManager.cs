/*
 * Holds scene settings keyed by build index and by name, plus a name-to-index map, and finds the
 * scene object on first use of Instance. GetCurrentSceneSettings looks up the active scene's index
 * and gives null when there is no entry or the stored object has been destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Wish
{
	public class SceneSettingsManager : SerializedMonoBehaviour
	{
		private static SceneSettingsManager _instance;
		public static SceneSettingsManager Instance
		{
			get
			{
				// The scene is searched only while the cached reference is null or refers to a
				// destroyed object.
				if (_instance == null)
				{
					_instance = FindObjectOfType<SceneSettingsManager>();
				}
				return _instance;
			}
		}


		public SceneSettings GetCurrentSceneSettings
		{
			get
			{
				if (!sceneDictionary.TryGetValue(ScenePortalManager.ActiveSceneIndex, out var sceneSettings) || !sceneSettings)
				{
					return null;
				}

				return sceneSettings;
			}

		}
		[SerializeField] public Dictionary<int, SceneSettings> sceneDictionary = new Dictionary<int, SceneSettings>();
		[SerializeField] public Dictionary<string, SceneSettings> sceneNameDictionary = new Dictionary<string, SceneSettings>();
		[SerializeField] public Dictionary<string, int> sceneIndexDictionary = new Dictionary<string, int>();
	}

}
