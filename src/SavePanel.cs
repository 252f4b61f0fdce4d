/*
 * Holds the widgets of one save-slot entry: slot number, player portrait and name, day and year,
 * time, coins, wish count, and delete and select buttons.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class SavePanel : MonoBehaviour
    {
        public TextMeshProUGUI saveNumberText;
        public Image playerImage;
        public TextMeshProUGUI playerNameText;
        public TextMeshProUGUI dayYearText;
        public TextMeshProUGUI timeOfDayText;
        public TextMeshProUGUI coinText;
        public TextMeshProUGUI wishCountText;
        public UnityEngine.UI.Button deleteButton;
        public UnityEngine.UI.Button selectButton;
    }
}
