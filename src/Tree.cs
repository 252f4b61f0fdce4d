/*
 * Manages a choppable tree with two phases, whose state is saved as bytes in the decoration meta.
 * The first time health runs out, Die fells the tree and leaves a stump with stumpHealth. The
 * second time it fades and deletes the tree from the tile grid. Drops, experience and the network
 * broadcast happen only for hits by the local player; remote hits play the visuals only. The
 * mushroom and cobweb flags control forageable objects: they are rolled when the meta is missing,
 * can grow back overnight, and are cleared by felling, picking or TreeDamageable.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using ZeroFormatter;
using Random = UnityEngine.Random;

namespace Wish
{
    /// <summary>
    /// ZeroFormatter classes store public virtual properties, and each Index attribute fixes that
    /// field's slot in the byte layout, so existing slots must not be renumbered.
    /// </summary>
    [ZeroFormattable]
    public class TreeSaveData
    {
        [Index(0)]
        public virtual bool fallen { get; set; }
        [Index(1)]
        public virtual bool cobweb { get; set; }
        [Index(2)]
        public virtual bool mushroom { get; set; }
    }

    public class Tree : Decoration, IInteractable
    {
        [SerializeField] protected float exp = 5f;
        [Header("Tree Settings")]
        public float treeHealth;
        public float stumpHealth;

        [SerializeField] protected ItemData _itemData;
        [SerializeField] protected Sprite _fallenTreeGraphic;
        [SerializeField] protected Vector2Int _dropAmounts = new Vector2Int(4, 6);
        
        [SerializeField] protected GameObject _stump;
        [SerializeField] protected GameObject _decals;
        [SerializeField] protected GameObject _shadow;
        [SerializeField] protected GameObject _mushroom;
        [SerializeField] protected GameObject _cobweb;
        [SerializeField] protected bool nelvariTree;
        
        [SerializeField] protected AnimationCurve _fallCurve;

        [SerializeField] protected ParticleSystem _treeHitParticle;
        [SerializeField] protected ParticleSystem _barkParticles;

        [SerializeField]
        private AudioClip[] _woodHitSounds;

        public TreeSaveData data;

        private Slider _healthSlider;

        protected bool _dying;
        protected float _currentHealth;
        protected Tween healTween;
        
        public bool Dying => _dying;

        protected override void Awake()
        {
            base.Awake();
            _stump?.SetActive(false);
            // Uses the fraction of the position in fifths: x = 12.4 gives (int)62 % 5 = 2.
            Graphics.GetComponent<MeshGenerator>().position = new Vector3((int)(transform.position.x * 5) % 5,
                (int)(transform.position.y * 5) % 5, transform.position.z);
            _currentHealth = treeHealth;
            _healthSlider = GetComponentInChildren<Slider>();
            _healthSlider.value = 1;
            _healthSlider.gameObject.SetActive(false);
            _mushroom.SetActive(false);
            _cobweb.SetActive(false);
            
            // Gives a default state until SetMeta or UpdateMetaOvernight replaces it with the
            // saved meta.
            data = new TreeSaveData { fallen = false };
        }

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);
            
            // If the tree was just created, then set meta defaults.
            if (!DeserializeMeta(decorationData.meta, ref data))
            {
                data.fallen = false;
                data.mushroom = data.mushroom || Utilities.Chance(0.04f);
                data.cobweb = data.cobweb || Utilities.Chance(0.02f);
            }

            if (data.fallen)
            {
                // Fall clears both forageables, so a stump shows neither.
                Fall();
            }
            else
            {
                Grow();
            }

            SetupForageables();
        }

        public override void SaveMeta()
        {
            meta = ZeroFormatterSerializer.Serialize(data);
        }
        
        public override void UpdateMetaOvernight(ref DecorationPositionData decorationData)
        {
            // If the tree could not be deserialized, create new tree data.
            if (!DeserializeMeta(decorationData.meta, ref data))
            {
                data.fallen = false;
                data.mushroom = data.mushroom || Utilities.Chance(0.04f);
                data.cobweb = data.cobweb || Utilities.Chance(0.02f);
            }

            // Despite its name, isInFarm is true only when the scene is found and its map type is
            // not Farm, so the rolls below use the first value of each pair on non-Farm maps.
            bool isInFarm = SceneSettingsManager.Instance.sceneDictionary.TryGetValue(
                (int)decorationData.sceneID, out SceneSettings sceneSettings) && sceneSettings.mapType != MapType.Farm;
            // Number 1: if the tree data is fallen, then maybe turn it back into a tree
            if (data.fallen && !isInFarm)
                data.fallen = Utilities.Chance(0.5f);

            // Number 2: if the tree is not (going to be) fallen, plant mushroom and/or cobweb
            if (!data.fallen)
            {
                data.mushroom = data.mushroom || Utilities.Chance((isInFarm) ?  0.035f : 0.011f);
                data.cobweb = data.cobweb || Utilities.Chance((isInFarm) ? 0.0275f : 0.015f);
            }
            
            // Writes to the decoration record passed in, not to this object's meta field.
            decorationData.meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            // Meta that cannot be read clears the forageables. Only the forageables are refreshed
            // here; the fallen state and its visuals are not changed.
            if (!DeserializeMeta(newMeta, ref data))
            {
                data.cobweb = false;
                data.mushroom = false;
            }

            SaveMeta();
            SetupForageables();
        }

        public float Hit(float damage, Vector3 position, bool crit, bool hitFromLocalPlayer = true)
        {
            if (_dying)
            {
                return 0;
            }

            // Stops any pending timer that would hide the health bar, so each hit starts a new 12
            // second timer.
            healTween?.Kill();

            if (hitFromLocalPlayer)
            {
                if (!data.fallen &&
                    GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging1b"))
                {
                    damage *= 1.2f;
                }
                
                // Foraging2b and Foraging8b each apply only to the stump and stack: 10 damage
                // becomes 22.5. Foraging1b applies only to the standing tree, giving 12.
                if (data.fallen &&
                    GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging2b"))
                {
                    damage *= 1.5f;
                }
                
                if (data.fallen &&
                    GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging8b"))
                {
                    damage *= 1.5f;
                }
            }

            _currentHealth -= damage;
            // Random.Range with integers excludes its maximum, so any clip can play; the array
            // must have at least one clip.
            AudioManager.Instance.PlayOneShot(_woodHitSounds[Random.Range(0, _woodHitSounds.Length)], transform.position, 0.25f, 0.05f, 0.85f, 1.25f);
            // Remote hits show no more than the health left after the hit; local hits show the
            // full damage, after the bonuses.
            if (!hitFromLocalPlayer)
            {
                FloatingTextManager.Instance.SpawnFloatingDamageText((int)Mathf.Min(damage, _currentHealth), HitPosition + new Vector3(0, 1.4142135f, -1.4142135f), DamageType.Player, crit);
            }
            else
            {
                FloatingTextManager.Instance.SpawnFloatingDamageText((int)damage, HitPosition + new Vector3(0, 1.4142135f, -1.4142135f), DamageType.Player, crit);
            }
            _healthSlider.gameObject.SetActive(true);


            // The bar shows the fraction of the current phase's maximum: 12 health left on a stump
            // of 30 gives 0.4.
            _healthSlider.DOValue(Mathf.Clamp(_currentHealth / (data.fallen ? stumpHealth : treeHealth), 0f, 1f), 0.125f);

            if (data.fallen)
            {
                ParticleManager.Instance.InstantiateParticle(_barkParticles, transform.position + new Vector3(0.5f, 0.6f, -0.7f));
                if (_currentHealth <= 0)
                {
                    Die(1.25f, position, hitFromLocalPlayer);
                }
                else
                {
                    _stump.transform.DOScale(new Vector3(1.1f, 0.9f, 1), 0.35f).From().SetEase(Ease.OutBounce);
                    healTween = DOVirtual.DelayedCall(12, () =>
                    {
                        if (_healthSlider)
                        {
                            _healthSlider.gameObject.SetActive(false);
                        }
                    });
                }
            }
            else
            {
                ParticleManager.Instance.InstantiateParticle(_treeHitParticle, transform.position + new Vector3(0.5f, 2.5f, -2.5f));
                ParticleManager.Instance.InstantiateParticle(_barkParticles, transform.position + new Vector3(0.5f, 0.6f, -0.7f));
                if (_currentHealth <= 0)
                {
                    Die(2, position, hitFromLocalPlayer);
                }
                else
                {
                    graphics.DOScale(new Vector3(1.1f, 0.9f, 1), 0.35f).From().SetEase(Ease.OutBounce);
                    healTween = DOVirtual.DelayedCall(12, () =>
                    {
                        if (_healthSlider)
                        {
                            _healthSlider.gameObject.SetActive(false);
                        }
                    });
                }
            }
            
            // Returns the damage after the bonuses, even when it is more than the health that was
            // left.
            return damage;
        }

        public void Die(float duration, Vector3 position, bool hitFromLocalPlayer = true)
        {
            _healthSlider.gameObject.SetActive(false);
            // First phase: turns the standing tree into a stump and starts the fall animation.
            if (!data.fallen)
            {
                data.fallen = true;
                // Unparenting keeps the stump in place while the graphics rotate and fade. It is
                // no longer destroyed with this object, which is why the second phase destroys it
                // on its own.
                _stump.transform.SetParent(null);
                _stump.SetActive(true);
                
                // Mathf.Sign returns 1 for zero, so a hit exactly at the centre line counts as
                // direction 1. The sign chooses the rotation (+90 or -90 degrees) and the side, 3
                // units away, where drops land.
                float direction = Mathf.Sign((position - transform.position - new Vector3(0.5f, 0, 0)).x);

                graphics.DOKill(false);
                // 0.70710677 is 1/√2, the upright scale, and the From tween starts at a squashed
                // size and bounces back to it.
                graphics.transform.localScale = new Vector3(1, 0.70710677f, 1);
                graphics.DOScale(new Vector3(1.1f, 0.6363961f, 1), 0.35f).From().SetEase(Ease.OutBounce);

                // Zeroing the z of the top corners flattens the mesh before the fallen sprite is
                // shown.
                foreach (var item in Graphics.GetComponent<MeshGenerator>().Squares)
                {
                    item.TopRight.z = 0;
                    item.TopLeft.z = 0;
                }
                Graphics.GetComponent<MeshGenerator>().sprite = _fallenTreeGraphic;
                graphics.transform.eulerAngles = new Vector3(-45, 0, 0);

                graphics.transform.DORotate(new Vector3(-45, 0, direction == 1 ? 90 : -90), duration).SetEase(_fallCurve);
                graphics.transform.DOLocalMoveY(-0.5f, duration).SetEase(_fallCurve);
                graphics.transform.DOLocalMoveZ(-1f, duration).SetEase(_fallCurve);

                Color treeColor = Renderer.material.GetColor("_Color");
                DOTween.ToAlpha(() => treeColor, x =>
                {
                    Renderer.material.SetColor("_Color", x);
                }, 0.0f, duration).SetEase(Ease.InExpo);

                if (hitFromLocalPlayer)
                {
                    if (data != null)
                    {
                        // Item 3001 is the same item Interact gives for the mushroom, and 2005 is
                        // the same item TreeDamageable drops for a cobweb.
                        if (data.mushroom)
                            Pickup.Spawn(Position.x / 6f, Position.y / 6f * 1.4142135f, transform.position.z, 3001);
                        if (data.cobweb)
                            Pickup.Spawn(Position.x / 6f, Position.y / 6f * 1.4142135f, transform.position.z, 2005);
                        data.cobweb = false;
                        data.mushroom = false;
                        SetupForageables();
                    }
                    SaveMeta();
                    // Broadcasts the fallen, bare state so other clients can update it.
                    SendNewMeta(meta);

                    // Drops appear 0.2 seconds before the fall ends; SpawnDrops also hides the
                    // graphics.
                    DOVirtual.DelayedCall(duration - 0.2f, () =>
                    {
                        SpawnDrops((Vector3)(Position / 6) + (direction == 1 ? new Vector3(-3, 0) : new Vector3(3, 0)), Player.Instance.WoodcuttingSkill, false);
                    });
                    Player.Instance.AddEXP(ProfessionType.Exploration, exp);
                }
                else
                {
                    if (data != null)
                    {
                        data.cobweb = false;
                        data.mushroom = false;
                        SetupForageables();
                    }

                    // Remote falls spawn nothing: drops and experience come from the client that
                    // felled the tree.
                    DOVirtual.DelayedCall(duration - 0.2f, () =>
                    {
                        graphics.gameObject.SetActive(false);
                    });
                }

                DOVirtual.DelayedCall(duration, () =>
                {
                    TreeFall();
                });
                // The stump starts with full stump health, so the next hits count down in the
                // second phase.
                _currentHealth = stumpHealth;
            }
            else
            {
                // Second phase: once _dying is set, Hit returns 0, and the disabled colliders stop
                // further contact.
                _dying = true;
                foreach (var item in GetComponents<Collider2D>())
                {
                    item.enabled = false;
                }

                foreach (var rend in _decals.GetComponentsInChildren<Renderer>())
                {
                    Color treeColor = rend.material.GetColor("_Color");
                    // Each decal switches to a fade material and rebuilds its mesh before its
                    // _Color and _Albedo alpha go to zero.
                    rend.GetComponent<MeshGenerator>().shader = Resources.Load<Material>("Materials/MainMaterial_Fade");
                    rend.GetComponent<MeshGenerator>().GenerateMesh();
                    rend.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    DOTween.ToAlpha(() => treeColor, x =>
                    {
                        rend.material.SetColor("_Color", x);
                    }, 0.0f, duration).SetEase(Ease.Linear);
                    DOTween.ToAlpha(() => treeColor, x =>
                    {
                        rend.material.SetColor("_Albedo", x);
                    }, 0.0f, duration).SetEase(Ease.Linear);
                }

                DOVirtual.DelayedCall(duration, () =>
                {
                    // The tile record and this object are removed only after the fade has
                    // finished.
                    DestroyTree();
                });

                Destroy(_stump);
                Destroy(_shadow);
                if (hitFromLocalPlayer)
                {
                    Player.Instance.AddEXP(ProfessionType.Exploration, exp);
                    // Stump drops are spawned at the tree's own position, with no side offset.
                    SpawnDrops((Vector3)(Position / 6), Player.Instance.WoodcuttingSkill, true);
                }
            }
        }

        protected void TreeFall()
        {
            Renderer.enabled = false;
            data.fallen = true;
        }

        public void DestroyTree()
        {
            GameManager.Instance.DeleteObjectSubTile(Position, size, (int)ScenePortalManager.ActiveSceneIndex, false,
                true);
            Destroy(gameObject);
        }

        protected void SpawnDrops(Vector3 fallPosition, float woodCuttingSkill, bool stumpDrop)
        {
            graphics.gameObject.SetActive(false);
            float bonusMultiplier = 0;
            if (!stumpDrop &&
                GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging3b"))
            {
                // Foraging3b adds 2 to trunk drops only; Foraging4b gives 8 mana on every drop,
                // trunk or stump.
                bonusMultiplier += 2;
            }
            
            if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode("Foraging4b"))
            {
                Player.Instance.AddMana(8);
            }
            
            // With drop amounts (4, 6) and skill 20, the range is 6 to 10. A roll of 7.3 plus the
            // bonus of 2 gives 9.3, and the loop then spawns 10 pickups, because every whole
            // number from 0 to 9 is below 9.3. The stump minus 2 turns 7.3 into 5.3, which gives
            // 6.
            float amount = Random.Range(_dropAmounts.x + woodCuttingSkill / 10f,
                _dropAmounts.y + woodCuttingSkill / 5f) + bonusMultiplier;
            if (stumpDrop)
            {
                amount -= 2;
            }
            for (int i = 0; i < amount; i++)
            {
                Vector2 randomOffset = new Vector2(Random.Range(-2f, 2f), Random.Range(-0.3f, 0.3f));
                Pickup.Spawn(fallPosition.x + randomOffset.x, (fallPosition.y + randomOffset.y) * 1.4142135f, transform.position.z,_itemData.id);
            }
            
            if (nelvariTree)
            {
                // The upper bound is drawn again at each check, so the first two pickups always
                // spawn, a third spawns with probability 2/3, and a fourth with a further 1/3.
                for (int i = 0; i < Random.Range(2, 5); i++)
                {
                    Vector2 randomOffset = new Vector2(Random.Range(-2f, 2f), Random.Range(-0.3f, 0.3f));
                    Pickup.Spawn(fallPosition.x + randomOffset.x, (fallPosition.y + randomOffset.y) * 1.4142135f,
                        transform.position.z, 60001);
                }
            }
            else if (Utilities.Chance(0.3f))
            {
                Pickup.Spawn(fallPosition.x, fallPosition.y * 1.4142135f,
                    transform.position.z, 60001);
            }
        }

        /// <summary>
        /// SetMeta calls Grow and Fall to set the visuals and health for the saved state; they do
        /// not animate.
        /// </summary>
        public void Grow()
        {
            _stump?.SetActive(false);
            graphics.gameObject.SetActive(true);
            data.fallen = false;
            _currentHealth = treeHealth;
        }

        public void Fall()
        {
            _stump?.SetActive(true);
            graphics.gameObject.SetActive(false);
            data.fallen = true;
            data.mushroom = false;
            data.cobweb = false;
            _currentHealth = stumpHealth;
        }

        public void SetupForageables()
        {
            _mushroom.SetActive(data.mushroom);
            _cobweb.SetActive(data.cobweb);
        }

        public void Interact(int interactType)
        {
            // The pick does something only while a mushroom is present; InteractionPoint offers
            // the action only then.
            if (data.mushroom)
            {
                Player.Instance.Pickup(ItemDatabase.GetItemData(3001));
                data.mushroom = false;
                SaveMeta();
                SendNewMeta(meta);
            }
            SetupForageables();
        }

        public override InteractionInfo InteractionPoint
        {
            get
            {
                return new InteractionInfo
                {
                    transform = transform,
                    interactionPoint = transform.position + new Vector3(size.x / 6f,-0.005f,-0.005f) + new Vector3(0,0.70710677f,-0.70710677f),
                    interactionText = new List<string> { "Pick" },
                    canInteract = data.mushroom,
                };
            }
        }
        public void EndInteract(int interactType) { }

        public void Target()
        {
            
        }

        public void UnTarget()
        {
            
        }
    }
}
