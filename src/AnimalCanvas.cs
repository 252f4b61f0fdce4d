/*
 * Holds references to the texts and sliders that show an animal's level, name, hunger and
 * relationship.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Wish
{
    public class AnimalCanvas : MonoBehaviour
    {
        public TextMeshProUGUI level;
        public TextMeshProUGUI name;
        public Slider hungerSlider;
        public Slider relationshipSlider;
    }
}
