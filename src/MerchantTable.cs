/*
 * Designer-made asset that lists a merchant's random shop tables and fixed starting items;
 * SaleManager rolls each random table into that merchant's stock.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    [CreateAssetMenu(fileName = "MerchantTable", menuName = "MerchantTable", order = 13)]
    [System.Serializable]
    public class MerchantTable : ScriptableObject
    {
        [Header("Random Shop Items")]
        [InlineProperty]
        [HideLabel]
        [SerializeField] public List<RandomShopTable> randomShopItems;
        [Header("Starting Items")]
        [SerializeField] public List<ShopItemInfo> startingItems = new List<ShopItemInfo>();
    }
}
