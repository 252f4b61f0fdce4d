using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// Holds the UI references of an enemy's overhead panel: its health bar, level and name.
    /// </summary>
    public class EnemyCanvas : MonoBehaviour
    {
        public Slider healthSlider;
        public TextMeshProUGUI level;
        public new TextMeshProUGUI name;
    }
}
