/*
 * Fertilizes the current decoration on use, removing one item from the player's selected slot only
 * when fertilizing succeeds, then sets Hold to UseItem for 0.25 seconds.
 */
using DG.Tweening;

namespace Wish {
    public class Fertilizer : Selectable<Crop>, IAnimationItem {
        public FertilizerType fertilizerType;
        private Tween _holdAnimationTween;
        public SwingAnimation Hold { get; set; }

        public override void Use1() {
            if (_currentDecoration && _currentDecoration.FertilizeFromPlayer(fertilizerType)) {
                Player.Instance.Inventory.RemoveItemAt(Player.Instance.ItemIndex, 1);
                HoldAnimation();
            }
        }

        public void HoldAnimation() {
            // Killing a pending reset keeps an earlier timer from clearing a newer swing early.
            _holdAnimationTween?.Kill();
            Hold = SwingAnimation.UseItem;
            _holdAnimationTween = DOVirtual.DelayedCall(0.25f, () => Hold = SwingAnimation.None);
        }

        protected override void OnDisable() {
            base.OnDisable();
            Hold = SwingAnimation.None;
        }
    }
}
