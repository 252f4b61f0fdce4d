/*
 * During scene-load initialisation, shows the object only when Charon's saved character progress
 * flag is set.
 */
using UnityEngine;

namespace Wish
{
    public class Charon : MonoBehaviour, IInitializeOnSceneLoad
    {
        public int Order => 10;

        public void Initialize()
        {
            gameObject.SetActive(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("Charon"));
        }
    }
}
