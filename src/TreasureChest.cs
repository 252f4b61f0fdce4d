/*
 * Runs a one-shot treasure chest decoration. Interacting plays the open animation and starts a
 * coroutine. The coroutine marks the chest as opening in its metadata and broadcasts that, awards
 * exploration experience, spawns ten drops over time and then deletes the chest. The flag is saved
 * and sent before any drop, so a chest already opened elsewhere ignores further Open calls.
 */
using System.Collections;
using UnityEngine;
using Wish;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class TreasureChestData
    {
        [Index(0)] public virtual bool opening { get; set; }
    }

    public class TreasureChest : Decoration, IInteractable
    {
        protected Animator animator;
        [SerializeField]
        protected RandomArray drops;
        [SerializeField]
        protected float foragingEXP;

        protected TreasureChestData data;

        protected override void Awake()
        {
            base.Awake();
            animator = GetComponentInChildren<Animator>();
        }

        public void Open()
        {
            // This guard blocks double opens. The flag is set in the coroutine's first step, which
            // runs inside StartCoroutine before that call returns.
            if (data.opening)
                return;
            animator.SetBool("Open", true);
            StartCoroutine(OpenRoutine());
        }

        public void Close()
        {
            animator.SetBool("Open", false);
        }

        public override void SaveMeta()
        {
            base.SaveMeta();
            meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);
            // Missing or unreadable metadata gives a fresh, unopened chest.
            if (!DeserializeMeta(decorationData.meta, ref data))
                data = new TreasureChestData() { opening = false };
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            if (!DeserializeMeta(newMeta, ref data))
                data = new TreasureChestData() { opening = false };
        }

        protected IEnumerator OpenRoutine()
        {
            data.opening = true;
            SaveMeta();
            SendNewMeta(meta);
            //random amount of drops
            if (foragingEXP > 0)
            {
                Player.Instance.AddEXP(global::Wish.ProfessionType.Exploration, foragingEXP);
            }
            // Ten drops are spawned 0.15 s apart. The last Spawn argument falls from 0.3 + 9 *
            // 0.15 = 1.65 for the first drop to 0.3 for the tenth.
            for (int i = 1; i <= 10; i++)
            {
                var drop = drops.RandomItem(out int amount);
                // The spawn x is position.x + size.x / 12 - 0.5, so with size.x 12 the drops
                // appear at position.x + 0.5.
                Pickup.Spawn(
                    transform.position.x + size.x / 2f / 6 - .5f, transform.position.y, transform.position.z,
                    drop.id, amount, false, .4f, Pickup.BounceAnimation.Normal, .3f + (10 - i) * .15f);
                yield return new WaitForSeconds(.15f);
            }
            //foraging skill
            if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging2c"))
            {
                Pickup.Spawn(
                    transform.position.x + size.x / 2f / 6 - .5f, transform.position.y, transform.position.z,
                    60000, 200, false, .4f, Pickup.BounceAnimation.Normal, .3f);
            }


            // The chest is deleted only after all drops have spawned. The null-conditional skips
            // the deletion when there is no GameManager instance.
            GameManager.Instance?.DeleteObjectSubTile(Position, size, (int)ScenePortalManager.ActiveSceneIndex, false);
        }

        #region Interactable

        public void Interact(int interactType)
        {
            Open();
        }

        public void EndInteract(int interactType)
        {
        }

        public void Target()
        {
        }

        public void UnTarget()
        {
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo()
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6, -5f / 1000, -5f / 1000) + new Vector3(0, 0.5f * Mathf.Sqrt(2), -0.5f * Mathf.Sqrt(2)),
                    interactionText = new System.Collections.Generic.List<string>() { "Open" }
                };
            }
        }

        #endregion
    }
}
