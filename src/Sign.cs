/*
 * A sign that shows a chat bubble while it is targeted. Target schedules the bubble to pop in
 * after 0.25 seconds and cancels any pending shrink. UnTarget cancels a pending pop-in and shrinks
 * the bubble, waiting for a running pop-in to finish first. The three tween fields act as flags
 * for which step is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Wish
{
    public class Sign : Entity, IInteractable
    {
        [SerializeField]
        private GameObject chatBubble;
        private Tween enableTween;
        private Tween disableTween;
        private Tween enlargeTween;

        protected override void Awake()
        {
            base.Awake();
            chatBubble.SetActive(false);
        }

        public void Interact(int interactType)
        {

        }

        public void EndInteract(int interactType)
        {

        }

        public void Target()
        {
            // A non-null enableTween means a pop-in is already scheduled or done, so repeated
            // Target calls do nothing until UnTarget clears it.
            if (enableTween == null)
            {
                chatBubble.gameObject.SetActive(false);
                enableTween = DOVirtual.DelayedCall(0.25f, EnableChatBubble);
                disableTween?.Kill();
                disableTween = null;
            }
        }

        public void UnTarget()
        {
            enableTween?.Kill();
            enableTween = null;
            if (enlargeTween != null && enlargeTween.IsActive())
            {
                // The shrink is chained to the end of the grow tween so the two scale animations
                // do not fight.
                enlargeTween.onComplete += () =>
                {
                    DisableChatBubble();
                };
            }
            else
            {
                DisableChatBubble();
            }
        }

        public virtual InteractionInfo InteractionPoint => new InteractionInfo
        {
            transform = this.transform,
            interactionPoint = transform.position,
            interactionText = new List<string>
            {
                ""
            }
        };

        private void EnableChatBubble()
        {
            chatBubble.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            enlargeTween = chatBubble.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack);
            chatBubble.gameObject.SetActive(true);
        }

        private void DisableChatBubble()
        {
            // disableTween is cleared only in Target, so after one shrink, further calls do
            // nothing until the sign is targeted again.
            if (disableTween == null)
            {
                disableTween = chatBubble.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.25f).SetEase(Ease.InSine).SetDelay(0.25f).OnComplete(() =>
                {
                    chatBubble.gameObject.SetActive(false);
                });
            }
        }
    }
}
