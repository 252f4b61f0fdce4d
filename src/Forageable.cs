/*
 * Runs a world object that can be foraged by hand, opened as a chest or broken with a mining or
 * scythe hit, depending on collectionType. Its shared state is data.active, saved through
 * ZeroFormatter as meta; UpdateActive shows or hides the graphics and colliders from it. Each
 * collection path grants loot and profession experience and clears active. It then calls SaveMeta,
 * SendNewMeta and UpdateActive in that order, so the bytes sent match the new state.
 * ReceiveNewMeta applies bytes from elsewhere, and the load and overnight paths roll respawnRate.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ZeroFormatter;
using System.Collections;
using System.Collections.Generic;

namespace Wish
{
    public class Forageable : Decoration, IInteractable, IDamageReceiver
    {
        [Header("Forage Settings")]
        [SerializeField] protected float respawnRate;
        [SerializeField] protected ForageCollectType collectionType;
        protected bool hasLootTable;
        [SerializeField] protected ItemData itemData;
        [SerializeField] protected List<RandomArray> lootTable;
        /// <summary>
        /// Used for the shine colour only when itemData is not assigned.
        /// </summary>
        [SerializeField] private ItemRarity rarity;
        [SerializeField] protected ParticleSystem shineParticles;
        [SerializeField] protected AudioClip pickupSound;
        /// <summary>
        /// Every entry is granted in full on each pickup, break or open.
        /// </summary>
        [SerializeField] protected List<ProfessionExp> professionEXP;
        protected ForageableSaveData data;
        protected Collider2D[] colliders;
        /// <summary>
        /// True while OpenRoutine runs, so a second Open during the ten-item drop is ignored.
        /// </summary>
        private bool opening = false;
        private Animator animator;

        /// <summary>
        /// Pickaxe use is allowed only when the base flag is set and the object is still active.
        /// </summary>
        public override bool Pickaxeable => pickaxeable && data.active;

        protected override void Awake()
        {
            base.Awake();

            colliders = GetComponentsInChildren<Collider2D>();
            animator = GetComponentInChildren<Animator>();
            // Starts active until SetMeta reads the saved state.
            data = new ForageableSaveData();
            data.active = true;
            UpdateActive();

            if (shineParticles)
            {
                var main = shineParticles.main;
                // Unity's bool check on itemData picks its rarity when one is assigned, otherwise
                // the serialized rarity; Common and any unlisted value fall through to white.
                switch (itemData ? itemData.rarity : rarity)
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
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);

            // When DeserializeMeta reports failure, active is rolled with respawnRate instead.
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
            var rr = respawnRate;
            // Chests in a scene whose mapType is Mine get twice the rate when the Mining8c node is
            // owned. The scene lookup runs only after the first two checks pass. Example: a
            // respawnRate of 0.2 becomes 0.4.
            if (collectionType == ForageCollectType.Chest && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode("Mining8c", true)
                && SceneSettingsManager.Instance.sceneDictionary.TryGetValue((int)decorationData.sceneID, out var scene) && scene.mapType == MapType.Mine)
            {
                rr = respawnRate * 2f;
            }
            // Unreadable meta gets a fresh roll; readable meta keeps an active object active and
            // otherwise rolls with rr.
            if (DeserializeMeta(decorationData.meta, ref data) == false)
                data.active = Utilities.Chance(rr);
            else
                data.active = data.active || Utilities.Chance(rr);

            decorationData.meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            // Raises the static GameManager.onDecorationMetaUpdated with position, scene and
            // bytes; this class does not apply the bytes itself here.
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            // Unreadable incoming bytes mark the object depleted rather than rolling, unlike
            // SetMeta.
            if (DeserializeMeta(newMeta, ref data) == false)
            {
                data.active = false;
            }
            // Re-serializing keeps meta in step with data after the update.
            SaveMeta();
            UpdateActive();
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
            if (data.active == true)
            { 
                // Any type other than Pickup goes to Open, whatever InteractionPoint reports.
                if (collectionType == ForageCollectType.Pickup)
                {
                    data.active = false;
                    Player.Instance.Pickup(itemData);
                    foreach (var profExp in professionEXP)
                        Player.Instance.AddEXP(profExp.profession, profExp.exp);
                    AddHealthAndMana();

                    // Save, send, then update, so the broadcast bytes already hold active = false.
                    SaveMeta();
                    SendNewMeta(meta);
                    UpdateActive();
                }
                else
                {
                    Open();
                }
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
        /// The label is Pick for Pickup and Unlock for every other type. Breakable objects are
        /// never marked interactable, because they are collected through ReceiveDamage.
        /// </summary>
        public override InteractionInfo InteractionPoint => new InteractionInfo()
        {
            transform = transform,
            interactionPoint = transform.position + new Vector3(size.x / 6f, -0.005f, -0.005f) + new Vector3(0, 0.70710678118f, -0.70710678118f),
            interactionText = new List<string>() { collectionType == ForageCollectType.Pickup ? "Pick" : "Unlock" },
            canInteract = data != null && data.active == true && (collectionType == ForageCollectType.Pickup || collectionType == ForageCollectType.Chest)
        };

        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            // Only Normal damage from a Mine or Scythe hit on a Breakable counts. It reports a hit
            // of 1 even when Break finds the object already depleted.
            if (collectionType == ForageCollectType.Breakable && damageInfo.damageType == DamageType.Normal && (damageInfo.hitType == HitType.Mine || damageInfo.hitType == HitType.Scythe))
            {
                Break();
                return new DamageHit() { hit = true, damageTaken = 1f };
            }
            else
                return new DamageHit() { hit = false, damageTaken = 0f };
        }

        public void Break()
        {
            if (data.active == true)
            {
                // Each non-empty RandomArray yields at most one roll, and a null item spawns
                // nothing.
                foreach (var loot in lootTable)
                {
                    if (loot.Length > 0)
                    {
                        var item = loot.RandomItem(out var quantity);
                        if (item != null)
                            Pickup.Spawn(Center, item.id, quantity, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 250f);
                    }
                }
                // AttemptToDropRustyKey is called with 0.5 on every active break.
                MineGenerator2.Instance.AttemptToDropRustyKey(Center, 0.5f);
                foreach (var profExp in professionEXP)
                    Player.Instance.AddEXP(profExp.profession, profExp.exp);
                AddHealthAndMana();
                data.active = false;

                SaveMeta();
                SendNewMeta(meta);
                UpdateActive();
            }
            // The sound plays on every call, including when the object is already depleted.
            AudioManager.Instance.PlayOneShot(pickupSound, Center, 0.25f, 0.1f, 1f, 1f);
        }

        public void Open()
        {
            if (!opening)
            {
                // AddHealthAndMana runs here at once, while the loot and experience come from
                // OpenRoutine.
                animator?.SetTrigger("Open");
                StartCoroutine(OpenRoutine());
                AddHealthAndMana();
            }
        }

        public void Close()
        {
            animator?.SetBool("Open", false);
        }

        protected IEnumerator OpenRoutine()
        {
            //Open
            opening = true;
            foreach (var profExp in professionEXP)
                Player.Instance.AddEXP(profExp.profession, profExp.exp);
            // Ten rolls from the first loot table only, 0.15 s apart, so the drop takes about 1.5
            // s. The ninth Spawn argument falls from 0.3 + 10 × 0.15 = 1.8 for the first item to
            // 0.45 for the last.
            for (int i = 0; i < 10; i ++)
            {
                var item = lootTable[0].RandomItem(out var quantity);
                Pickup.Spawn(transform.position.x + size.x / 2f / 6f - 0.5f, transform.position.y, transform.position.z, item.id, quantity, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f + (10 - i) * 0.15f, 350f);
                yield return new WaitForSeconds(0.15f);
            }
            // With the Foraging2c node, one extra Spawn of id 60000 and quantity 200 follows the
            // loop.
            if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging2c", true))
                Pickup.Spawn(transform.position.x + size.x / 2f / 6f - 0.5f, transform.position.y, transform.position.z, 60000, 200, false, 0.4f, Pickup.BounceAnimation.Normal, 0.3f, 350f);

            // active stays true during the drop and clears only here; opening is reset last.
            data.active = false;
            SaveMeta();
            SendNewMeta(meta);
            UpdateActive();
            opening = false;
        }

        /// <summary>
        /// With Foraging4a owned, each collection heals 6 and adds 6 mana.
        /// </summary>
        protected void AddHealthAndMana()
        {
            if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging4a", true))
            {
                Player.Instance.Heal(6f);
                Player.Instance.AddMana(6f);
            }
        }
    }

    [ZeroFormattable]
    public class ForageableSaveData
    {
        /// <summary>
        /// Defaults to true; Index(0) fixes this member's slot in the ZeroFormatter bytes that the
        /// load, overnight and receive paths read.
        /// </summary>
        [Index(0)] public virtual bool active { get; set; } = true;
    }
}
