/*
 * A creatable asset that holds one progress identifier string.
 */
namespace Wish
{
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "Progress", menuName = "Progress", order = 5)]
    public class Progress : ScriptableObject
    {
        public string progressID;
    }
}
