/*
 * Holds the UI references for one purchasable entry: its image, its name, price and amount texts,
 * and its buy button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


namespace Wish
{
    public class BuyableItem : MonoBehaviour
    {
        public ItemImage itemImage;
        public TextMeshProUGUI itemNameTMP;
        public TextMeshProUGUI priceTMP;
        public TextMeshProUGUI amountTMP;
        public UnityEngine.UI.Button buyButton;
    }
}
