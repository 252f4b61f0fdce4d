/*
 * Runs a simpler foraged object with the same active flag and ZeroFormatter save data as
 * Forageable, but with no experience, health or SendNewMeta step. Interacting hands over itemData,
 * and a qualifying hit on a Breakable drops one roll from each loot table. Both paths clear active
 * and hide the graphics and colliders through UpdateActive. SetMeta and UpdateMetaOvernight fill
 * active from saved meta or from a respawnRate roll.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ZeroFormatter;
using System.Collections.Generic;

namespace Wish
{
    public class ForageableChest : Decoration, IInteractable, IDamageReceiver
    {
        [Header("Forage Settings")]
        [SerializeField] protected float respawnRate;
        [SerializeField] protected ForageCollectType collectionType;
        protected bool hasLootTable;
        [SerializeField] protected ItemData itemData;
        [SerializeField] protected List<RandomArray> lootTable;
        [SerializeField] protected ParticleSystem shineParticles;
        [SerializeField] protected AudioClip pickupSound;
        protected ForageableSaveData data;
        protected Collider2D[] colliders;

        protected override void Awake()
        {
            base.Awake();

            colliders = GetComponentsInChildren<Collider2D>();
            data = new ForageableSaveData();
            // Starts active until SetMeta reads the saved state; UpdateActive relies on the
            // colliders gathered just above.
            data.active = true;
            UpdateActive();

            if (shineParticles)
            {
                var main = shineParticles.main;
                // Without an itemData the shine is white; with one, Common and unlisted rarities
                // are white as well.
                if (itemData)
                {
                    switch (itemData.rarity)
                    {
                        case ItemRarity.Common:
                        default:
                            main.startColor = new ParticleSystem.MinMaxGradient(Color.white);
                            break;
                        case ItemRarity.Uncommon:
                            main.startColor = new ParticleSystem.MinMaxGradient(Color.green);
                            break;
                        case ItemRarity.Rare:
                            main.startColor = new ParticleSystem.MinMaxGradient(Color.blue);
                            break;
                        case ItemRarity.Epic:
                            main.startColor = new ParticleSystem.MinMaxGradient(Color.magenta);
                            break;
                        case ItemRarity.Legendary:
                            main.startColor = new ParticleSystem.MinMaxGradient(new Color(0.92f, 0.53f, 0.19f, 1));
                            break;
                    }
                }
                else
                {
                    main.startColor = new ParticleSystem.MinMaxGradient(Color.white);
                }
            }
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);

            // A failed read leaves active to a respawnRate roll.
            if (DeserializeMeta(decorationData.meta, ref data) == false)
            {
                data.active = Utilities.Chance(respawnRate);
            }

            UpdateActive();
        }

        public override void SaveMeta()
        {
            meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void UpdateMetaOvernight(ref DecorationPositionData decorationData)
        {
            // The OR on the next line runs in both cases. A failed read therefore gets two rolls,
            // and a read active flag stays true.
            if (DeserializeMeta(decorationData.meta, ref data) == false)
                data.active = Utilities.Chance(respawnRate);
            data.active = data.active || Utilities.Chance(respawnRate);

            decorationData.meta = ZeroFormatterSerializer.Serialize(data);
        }

        protected void UpdateActive()
        {
            if (data.active == true)
            {
                graphics.gameObject.SetActive(true);
                foreach (var col in colliders)
                    col.enabled = true;
            }
            else
            {
                graphics.gameObject.SetActive(false);
                foreach (var col in colliders)
                    col.enabled = false;
            }
        }

        public void Interact(int interactType)
        {
            // InteractionPoint marks only Pickup as interactable, but this method itself does not
            // check collectionType.
            if (data.active == true)
            {
                data.active = false;
                Player.Instance.Pickup(itemData);
                UpdateActive();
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

        /// <summary>
        /// Always labelled Pick, and offered only while a Pickup object is active.
        /// </summary>
        public override InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = transform,
            interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f) + new Vector3(0, 0.70710678118f, -0.70710678118f),
            interactionText = new List<string>() { "Pick" },
            canInteract = data != null && data.active == true && collectionType == ForageCollectType.Pickup
        };

        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // Mining or scythe hits (the player's too) on a Breakable count as hits and play the
            // sound even after it is depleted. Loot drops only while active.
            if (collectionType == ForageCollectType.Breakable && (damageInfo.damageType == DamageType.Normal || damageInfo.damageType == DamageType.Player) && (damageInfo.hitType == HitType.Mine || damageInfo.hitType == HitType.Scythe))
            {
                if (data.active == true)
                {
                    // One roll per non-empty table, with null results skipped, before active
                    // clears.
                    foreach (var loot in lootTable)
                    {
                        if (loot.Length > 0)
                        {
                            var item = loot.RandomItem(out var quantity);
                            if (item != null)
                                Pickup.Spawn(Center, item.id, quantity, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250f);
                        }
                    }
                    data.active = false;
                    UpdateActive();
                }
                AudioManager.Instance.PlayOneShot(pickupSound, Center, 0.25f, 0.1f, 1f, 1f);
                return new DamageHit() { hit = true, damageTaken = 1f };
            }
            else
                return new DamageHit() { hit = false, damageTaken = 0f };
        }
    }
}
