/*
 * Shows an item with no inventory data behind it, with a tooltip, hover scaling and callbacks. A
 * static owner field lets only one image at a time hold the shared Tooltip, which LateUpdate moves
 * above the cursor while the owner expands. Clicks and hovers reach the caller through
 * onPointerDown, onHover after half a second of hover, and onEndHover on exit or disable.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Wish
{
    public class ItemImage : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
    {
        public Item Item { get; private set; }
        public bool Locked { get; set; }
        public int Amount { get; private set; }
        /// <summary>
        /// Passed through to Item.GetToolTip.
        /// </summary>
        public bool ShopItem { get; set; }

        [HeaderAttribute("UI References")]
        [SerializeField] private Image _image = null;
        [SerializeField] private Image _rarityBackground = null;
        [SerializeField] private TextMeshProUGUI _amountTMP = null;
        [SerializeField] private Transform _extra = null;
        /// <summary>
        /// expandOnHover gates scaling on hover; enableRarityBackground gates every rarity sprite
        /// change Initialize makes.
        /// </summary>
        [SerializeField] private bool expandOnHover = true;
        [SerializeField] private bool enableRarityBackground = true;

        private bool _pointerHovering;
        private Tween hoverTween;
        private static ItemImage _currentHoveredIcon = null;

        public UnityEngine.Events.UnityAction onPointerDown;
        public UnityEngine.Events.UnityAction onHover;
        public UnityEngine.Events.UnityAction onEndHover;

        void LateUpdate()
        {
            if (_pointerHovering && _currentHoveredIcon == this)
            {
                if (expandOnHover)
                {
                    Expand();
                }

                // The tooltip sits straight above the cursor, raised by 36 plus 1.5 × its Size.
                Tooltip.Instance.transform.position = Input.mousePosition + (Vector3.up * (36 + Tooltip.Instance.Size*1.5f));
            }


        }

        

        public void Expand()
        {
            // No tween is kept, so each call starts a new 0.2 s scale; the sign of the y scale
            // keeps a flipped image flipped.
            _image.transform.DOScale(new Vector3(1.25f, 1.25f * Mathf.Sign(transform.localScale.y), 0), 0.2f).SetEase(Ease.OutCubic);
        }
        public void Contract()
        {
            _image.transform.DOScale(new Vector3(1, 1 * Mathf.Sign(transform.localScale.y), 0), 0.2f).SetEase(Ease.OutCubic);
        }

        /// <summary>
        /// The display text and the stored Amount are set separately; Amount feeds the tooltip,
        /// where 0 counts as 1.
        /// </summary>
        public void SetAmount(string text, int amount)
        {
            _amountTMP.text = text;
            Amount = amount;
        }

        /// <summary>
        /// A null item or ID 0 makes the picture transparent and removes extras, leaving the amount
        /// text as it was. A valid item restores white and sets sprite, extras and rarity. An ID
        /// missing from the database returns right after enabling the image, leaving the old
        /// sprite.
        /// </summary>
        public void Initialize(Item item)
        {
            this.Item = item;

            //Initialize Null Item
            if(item == null || item.ID() == 0)
            {
                _image.sprite = null;
                _image.color = Color.clear;

                foreach (Transform extraImage in _extra)
                {
                    Destroy(extraImage.gameObject);
                }

                if(enableRarityBackground)
                {
                    _rarityBackground.sprite = Prefabs.Instance.commonRarityBackground;
                }
            }
            else
            {
                _image.enabled = true;

                //Checks if ID is Valid
                ItemData _itemData = ItemDatabase.GetItemData(item.ID());
                if (!_itemData)
                {
                    return;
                }

                _image.sprite = _itemData.icon;
                _image.color = Color.white;
                _image.preserveAspect = true;

                //Clear Extra Icon
                foreach (Transform extraImage in _extra)
                {
                    Destroy(extraImage.gameObject);
                }

                item.SetupItemIconExtra(_extra);

                //Sets Amount
                _amountTMP.text = "";

                if (enableRarityBackground)
                {
                    switch (_itemData.rarity)
                    {
                        case ItemRarity.Uncommon:
                            _rarityBackground.sprite = Prefabs.Instance.uncommonRarityBackground;
                            break;

                        case ItemRarity.Rare:
                            _rarityBackground.sprite = Prefabs.Instance.rareRarityBackground;
                            break;

                        case ItemRarity.Epic:
                            _rarityBackground.sprite = Prefabs.Instance.epicRarityBackground;
                            break;

                        case ItemRarity.Legendary:
                            _rarityBackground.sprite = Prefabs.Instance.legendaryRarityBackground;
                            break;

                        default:
                            _rarityBackground.sprite = Prefabs.Instance.commonRarityBackground;
                            break;

                    }
                }
             
            }
        }

        public void SetRarityBackground(Sprite sprite)
        {
            _rarityBackground.sprite = sprite;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            //Checks for current hovered item and item icon existing
            if (_currentHoveredIcon == null && Item != null)
            {
                //Setup Displayer
                Tooltip.Instance.gameObject.SetActive(true);
                Item.GetToolTip(Tooltip.Instance,Amount==0?1:Amount, ShopItem);
                // The tooltip is parked far above the screen until LateUpdate places it over the
                // cursor.
                Tooltip.Instance.transform.position = Input.mousePosition + Vector3.up * 99999;
    
                //Update Hovering
                _pointerHovering = true;
                _currentHoveredIcon = this;
            }

            // onHover fires only if the pointer stays 0.5 s; exit and disable kill this delayed
            // call.
            hoverTween = DOVirtual.DelayedCall(0.5f, () => { onHover?.Invoke(); });
        }

        IEnumerator DelayToolTipRoutine()
        {
            yield return null;

            _pointerHovering = true;
        }

        /// <summary>
        /// Only the owner hides the tooltip, but onEndHover fires on every exit.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            //Checks if Current Icon Is This
            if (_currentHoveredIcon == this && Item != null)
            {
                _pointerHovering = false;

                Tooltip.Instance.gameObject.SetActive(false);

                _currentHoveredIcon = null;

                if (expandOnHover)
                {
                    Contract();
                }
            }
            hoverTween?.Kill();
            onEndHover?.Invoke();
        }

        private void OnDisable()
        {
            // Without this, disabling while hovered would leave the shared tooltip shown and the
            // owner set, which stops other images from showing theirs.
            if (_currentHoveredIcon == this)
            {
                _pointerHovering = false;

                Tooltip.Instance.gameObject.SetActive(false);

                _currentHoveredIcon = null;
            }
            hoverTween?.Kill();
            onEndHover?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown?.Invoke();
        }
    }
}
