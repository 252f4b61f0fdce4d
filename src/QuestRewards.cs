using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// The rewards popup: every guaranteed reward is given, and when choice rewards are offered the
    /// player picks exactly one before the accept button works. Accepting adds the items to the
    /// inventory, hides the popup and calls the completion callback.
    /// </summary>
    public class QuestRewards : SingletonBehaviour<QuestRewards>
    {
        [SerializeField] private GameObject rewardsPopup;
        [SerializeField] private Transform guaranteedRewardsPanel;
        [SerializeField] private Transform choiceRewardsPanel;
        [SerializeField] private ItemImage itemImagePrefab;
        [SerializeField] private UnityEngine.UI.Button acceptButton;

        private readonly List<ItemImage> _shownImages = new List<ItemImage>();
        private readonly List<ItemImage> _choiceImages = new List<ItemImage>();
        private List<ItemInfo> _choiceRewards = new List<ItemInfo>();
        private List<ItemInfo> _guaranteedRewards = new List<ItemInfo>();
        private int _chosenIndex = -1;
        private UnityAction _onComplete;

        private void Awake()
        {
            acceptButton.onClick.AddListener(AcceptRewards);
        }

        /// <summary>
        /// Shows the popup; it stays until the rewards are accepted.
        /// </summary>
        public void EnableRewardsPopup()
        {
            rewardsPopup.SetActive(true);
        }

        /// <summary>
        /// Lays out the rewards: choiceRewards are the pick-one items, guaranteedRewards are all
        /// given. onComplete runs once the player accepts.
        /// </summary>
        public void SetRewards(List<ItemInfo> choiceRewards, List<ItemInfo> guaranteedRewards, UnityAction onComplete)
        {
            foreach (ItemImage image in _shownImages)
            {
                Destroy(image.gameObject);
            }
            _shownImages.Clear();
            _choiceImages.Clear();

            _choiceRewards = choiceRewards ?? new List<ItemInfo>();
            _guaranteedRewards = guaranteedRewards ?? new List<ItemInfo>();
            _onComplete = onComplete;
            _chosenIndex = -1;

            foreach (ItemInfo reward in _guaranteedRewards)
            {
                CreateImage(reward, guaranteedRewardsPanel);
            }

            for (int i = 0; i < _choiceRewards.Count; i++)
            {
                int index = i;
                ItemImage image = CreateImage(_choiceRewards[i], choiceRewardsPanel);
                image.onPointerDown = () => ChooseReward(index);
                _choiceImages.Add(image);
            }

            acceptButton.interactable = _choiceRewards.Count <= 0;
        }

        private ItemImage CreateImage(ItemInfo reward, Transform panel)
        {
            ItemImage image = Instantiate(itemImagePrefab, panel);
            image.Initialize(reward.item.GenerateItem());
            image.SetAmount(reward.amount > 1 ? reward.amount.ToString() : "", reward.amount);
            _shownImages.Add(image);
            return image;
        }

        /// <summary>
        /// Marks one choice reward as picked; the picked icon is enlarged and the others shrink
        /// back.
        /// </summary>
        private void ChooseReward(int index)
        {
            _chosenIndex = index;
            for (int i = 0; i < _choiceImages.Count; i++)
            {
                if (i == index)
                {
                    _choiceImages[i].Expand();
                }
                else
                {
                    _choiceImages[i].Contract();
                }
            }
            acceptButton.interactable = true;
        }

        private void AcceptRewards()
        {
            if (_choiceRewards.Count > 0 && _chosenIndex < 0)
            {
                return;
            }

            foreach (ItemInfo reward in _guaranteedRewards)
            {
                Player.Instance.Inventory.AddItem(reward.item.id, reward.amount);
            }
            if (_chosenIndex >= 0)
            {
                ItemInfo chosen = _choiceRewards[_chosenIndex];
                Player.Instance.Inventory.AddItem(chosen.item.id, chosen.amount);
            }

            rewardsPopup.SetActive(false);

            UnityAction onComplete = _onComplete;
            _onComplete = null;
            _chosenIndex = -1;
            onComplete?.Invoke();
        }
    }
}
