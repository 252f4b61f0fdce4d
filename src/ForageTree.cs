/*
 * Runs a fruit tree whose fruit spots can be shaken loose by the player. Each spot's fruit state
 * lives in fruitActive and is stored in meta as one BinaryWriter boolean per spot, in spot order.
 * SetMeta reads or rolls those flags and rewrites meta. UpdateMetaOvernight can only turn empty
 * spots on, and only in the stored bytes. Shake plays the sway and sound; for the local player it
 * also drops the fruit, grants experience, rewrites meta and raises onShakeTree with the tree's
 * position and new bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using ZeroFormatter;

namespace Wish
{
    public class ForageTree : Decoration, IInteractable
    {
        /// <summary>
        /// One sprite per fruit position; its length sets the size of fruitActive and the number of
        /// bytes in meta.
        /// </summary>
        public SpriteRenderer[] spots;
        public ItemData fruitItem;
        [SerializeField] protected ParticleSystem _treeHitParticle;
        [SerializeField] protected bool requireRelationship = false;

        [SerializeField] protected float forageEXP = 5;

        /// <summary>
        /// Parallel to spots; null until SetMeta or UpdateMetaOvernight allocates it.
        /// </summary>
        bool[] fruitActive;

        /// <summary>
        /// Static, so every tree shares one subscriber list; raised only by local-player shakes,
        /// with the tree's 2D position and its freshly written meta.
        /// </summary>
        public static UnityAction<Vector2Int, byte[]> onShakeTree;

        /// <summary>
        /// Cleared by Shake for 1 second; Interact checks it, but direct calls to Shake do not.
        /// </summary>
        private bool canShake = true;

        protected override void Awake()
        {
            base.Awake();
            var gen = Graphics.GetComponent<MeshGenerator>();
            // Once the mesh is built, the tree's world position is pushed into the material's
            // _xOffset, _yOffset and _ZVal. Renderer.material gives this renderer its own material
            // instance, so each tree keeps its own values.
            gen.OnMeshGenerated += () => {
                graphics.GetComponent<Renderer>().material.SetFloat("_xOffset", transform.position.x);
                graphics.GetComponent<Renderer>().material.SetFloat("_yOffset", transform.position.y);
                graphics.GetComponent<Renderer>().material.SetFloat("_ZVal", transform.position.z);
            };
        }

        public void Interact(int interactType)
        {
            if (canShake == true)
            {
                Shake(true);
            }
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

        public Transform Transform => transform;

        /// <summary>
        /// Interaction is offered only while at least one spot has fruit.
        /// </summary>
        public InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = transform,
            interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f) + new Vector3(0, 0.70710678118f, -0.70710678118f),
            interactionText = new List<string>() { "Shake"},
            canInteract = fruitActive.Any(x => x)
        };

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);
            // A fresh array is sized to the current spots before reading, so each spot is then set
            // by either ReadMeta or SetInitialFruit.
            fruitActive = new bool[spots.Length];
            if (decorationData.meta != null && decorationData.meta.Length > 0)
                ReadMeta();
            else
                SetInitialFruit();

            // Rewrites meta from the flags just applied, so freshly rolled fruit is persisted and
            // meta holds exactly one byte per spot.
            WriteMeta();
        }

        /// <summary>
        /// Works on the stored bytes only and leaves the sprites alone. Missing meta is first
        /// rolled per spot with Utilities.Chance(0.33f). Every flag is then OR'd with another such
        /// roll, so fruit already present stays and an empty spot can only be filled.
        /// </summary>
        public override void UpdateMetaOvernight(ref DecorationPositionData decorationData)
        {
            fruitActive = new bool[spots.Length];
            if (decorationData.meta == null || decorationData.meta.Length == 0)
                for (int i = 0; i < spots.Length; i++)
                    fruitActive[i] = Utilities.Chance(0.33f);
            else
            {
                // Reads one boolean per spot; meta shorter than spots.Length makes ReadBoolean
                // throw EndOfStreamException.
                var br = new BinaryReader(new MemoryStream(decorationData.meta));
                for (int i = 0; i < spots.Length; i++)
                    fruitActive[i] = br.ReadBoolean();
            }
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            for (int i = 0; i < spots.Length; i++)
                bw.Write(fruitActive[i] || Utilities.Chance(0.33f));

            decorationData.meta = ms.ToArray();
        }

        void ReadMeta()
        {
            // Reads meta as set by base.SetMeta, in the same one-byte-per-spot order that
            // WriteMeta uses.
            var br = new BinaryReader(new MemoryStream(meta));
            for (int i = 0; i < spots.Length; i++)
                SetFruit(i, br.ReadBoolean());
        }

        void WriteMeta()
        {
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            for (int i = 0; i < spots.Length; i++)
                bw.Write(fruitActive[i]);

            meta = ms.ToArray();
        }

        /// <summary>
        /// Keeps the flag and the sprite in step: a spot with fruit shows the item icon, and an
        /// empty spot has no sprite.
        /// </summary>
        void SetFruit(int index, bool active)
        {
            fruitActive[index] = active;
            spots[index].sprite = active ? fruitItem.icon : null;
        }

        void SetInitialFruit()
        {
            for (int i = 0; i < spots.Length; i++)
                SetFruit(i, Utilities.Chance(0.33f));
        }

        public void Shake(bool fromLocalPlayer)
        {
            // With requireRelationship set, a missing relationship entry or a value under 10 shows
            // a dialogue instead. The player is paused until the dialogue closes, and the method
            // returns before any effects or cooldown.
            if (requireRelationship == true)
            {
                if (!(GameSave.Instance.CurrentSave.characterData.Relationships.ContainsKey("Claude") && GameSave.Instance.CurrentSave.characterData.Relationships["Claude"] >= 10f))
                {
                    Player.Instance.AddPauseObject("forageTree");
                    DialogueController.Instance.SetDefaultBox("");
                    DialogueController.Instance.PushDialogue(new DialogueNode() { dialogueText = new List<string>() { "Best not to steal from Claude's garden... Maybe if I get to know him better, he'll let me pick fruit from his garden." } }, delegate { Player.Instance.RemovePauseObject("forageTree"); }, true);
                    return;
                }
            }

            ParticleManager.Instance.InstantiateParticle(_treeHitParticle, transform.position + new Vector3(0.65f, 2.25f, -2.25f));
            AudioManager.Instance.PlayOneShot(Prefabs.Instance.shakeTreeSound, transform.position, 0.25f, 0.1f, 1f, 1f);

            // The sway sign follows which side the player stands on, measured from 0.5 right of
            // the tree's origin. Mathf.Sign gives 1 for zero, so direction is ±0.95 × 0.85 =
            // ±0.8075. A player to the left gives +0.8075 and a first peak of 0.45 × 0.8075 ≈
            // 0.363.
            float dir_x = (transform.position + (Vector3.right * 0.5f) - Player.Instance.transform.position).x;
            float force = 0.95f;
            float direction = Mathf.Sign(dir_x) * force * 0.85f;

            // First chain: out and back over 2 × 0.16 s, then a reverse swing over 2 × 0.125 s. It
            // ends at 0.57 s and resets _Sway to 0.
            DOVirtual.Float(0.00f, 0.45f * direction, 0.16f, x => Renderer.material.SetFloat("_Sway", x))
                .SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutSine)
                .OnComplete(() => DOVirtual.Float(0.00f, -0.35f * direction, 0.125f, x => Renderer.material.SetFloat("_Sway", x))
                    .SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine)
                    .OnComplete(() => Renderer.material.SetFloat("_Sway", 0.00f)));

                // The second, smaller chain starts after a 0.57 s delay, just as the first one
                // ends, so the two do not write _Sway at the same time.
                DOVirtual.Float(0.00f, 0.25f * direction, 0.10f, x => Renderer.material.SetFloat("_Sway", x))
                .SetDelay(0.57f)
                .SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutSine)
                .OnComplete(() => DOVirtual.Float(0.00f, -0.15f * direction, 0.08f, x => Renderer.material.SetFloat("_Sway", x))
                    .SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine)
                    .OnComplete(() => Renderer.material.SetFloat("_Sway", 0.00f)));

            // Only the local player's shake removes fruit, grants experience and broadcasts; other
            // calls only play the effects.
            if (fromLocalPlayer == true)
            {
                Player.Instance.AddPauseObject("forage");
                Player.Instance.SetPlayerAnimation(new PlayerAnimation() 
                {
                    facingDirection = Player.Instance.facingDirection,
                    hold = WeaponHold.NoGrip,
                    swing = SwingAnimation.Push
                });
                // Releases the pause and the push animation after 0.66 s.
                DOVirtual.DelayedCall(0.66f, delegate
                {
                    Player.Instance.RemovePauseObject("forage");
                    Player.Instance.CancelPlayerAnimation();
                });

                for (int i = 0; i < spots.Length; i++)
                {
                    if (fruitActive[i] == true)
                    {
                        SetFruit(i, false);
                        var pos = spots[i].transform.position;
                        Pickup.Spawn(pos.x, pos.y, pos.z, fruitItem.id, 1, false, 0.4f, Pickup.BounceAnimation.Fall, 1.5f);
                        // With the Foraging8c node, each fruit drops two more pickups 0.1 to
                        // either side. Example: three fruit with the node give 9 pickups and, with
                        // forageEXP at 5, 15 experience, because experience is granted per fruit
                        // and not per pickup.
                        if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging8c", true) == true)
                        {
                            Pickup.Spawn(pos.x + 0.1f, pos.y, pos.z, fruitItem.id, 1, false, 0.4f, Pickup.BounceAnimation.Fall, 1.5f);
                            Pickup.Spawn(pos.x - 0.1f, pos.y, pos.z, fruitItem.id, 1, false, 0.4f, Pickup.BounceAnimation.Fall, 1.5f);
                        }
                        Player.Instance.AddEXP(ProfessionType.Exploration, forageEXP);
                    }
                }
                // meta is rewritten before the event so listeners receive the emptied flags.
                WriteMeta();
                onShakeTree?.Invoke((Vector2Int)Position, meta);
            }
            canShake = false;
            DOVirtual.DelayedCall(1f, delegate { canShake = true; });
        }
    }
}
