/*
 * Action bar slot view that writes a hotkey label into its text field and exposes the first
 * ItemIcon found among its children.
 */
using UnityEngine;
using TMPro;

namespace Wish
{
    public class ActionBarIcon : MonoBehaviour
    {
        [Header("UI References")] [SerializeField]
        private TextMeshProUGUI _hotKey;

        public ItemIcon ItemImage => GetComponentInChildren<ItemIcon>();

        public void SetActionBarHotKey(string hotKey)
        {
            _hotKey.text = hotKey;
        }
    }
}
