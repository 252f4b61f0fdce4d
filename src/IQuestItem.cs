/*
 * A quest-bearing object that exposes its QuestAsset and GameObject and accepts a Quest to load.
 */
using BeardedManStudios.Forge.Networking.Unity;
using DarkTonic.MasterAudio;
using UnityEngine;
using Wish;

namespace Wish
{
	public interface IQuestItem 
	{
		public QuestAsset Quest { get; }
		public GameObject GameObject { get; }
		public void LoadQuest(Quest questToLoad);
	}
}
