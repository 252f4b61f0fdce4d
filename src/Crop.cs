/*
 * Planted crop whose growth stage is computed from days since planting and stored as a serialized
 * CropSaveData blob in the decoration meta. SetMeta and ReceiveNewMeta load that state,
 * UpdateMetaOvernight holds or advances it each night depending on watering and fertilizer, and
 * Water and Fertilize change it and rebroadcast the bytes. Grow commits the new stage to data at
 * once but delays the visible change with a tween; SetCropSprite always draws data.stage. A scythe
 * hit on a fully grown crop spawns produce, grants farming exp and deletes the crop.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ZeroFormatter;

namespace Wish
{
    public class Crop : Decoration, IDamageReceiver
    {
        [Header("Crop Settings")] [SerializeField]
        private MeshGenerator _growthStage;
        [SerializeField] private GameObject _shadow;
        [SerializeField] private SeedData _seedItem;
        [SerializeField] private ItemData _cropItem;
        /// <summary>
        /// Particle object created in Awake; its active state is what Fertilized reports.
        /// </summary>
        private GameObject _fertilized;
        /// <summary>
        /// Stage derived from elapsed days; it can run ahead of data.stage until Grow commits it.
        /// </summary>
        private int _stage;
        protected bool _swaying;
        protected CropSaveData data;
        protected Tween growTween;

        protected bool FullyGrown => data.stage >= _seedItem.cropStages.Length - 1;
        protected bool Fertilized => _fertilized.activeInHierarchy;

        /// <summary>
        /// Raised with the seed id when SetMeta finds a newly planted crop's tile already watered.
        /// </summary>
        public static UnityAction<int> onCropWatered;

        #region Setting and Saving

        /// <summary>
        /// Position / 6 converts the decoration position to the farming tile that holds the watered
        /// state. If the meta can't be deserialized, the crop is treated as newly planted today at
        /// stage 0. prevWatered keeps the old flag, so the event fires only on a false-to-true
        /// change.
        /// </summary>
        public override void SetMeta(DecorationPositionData decorationData)
        {
            bool firstPassed = true;
            if (!DeserializeMeta(decorationData.meta, ref data))
            {
                data.dayPlanted = SingletonBehaviour<DayCycle>.Instance.Time.Day;
                data.stage = 0;
                bool prevWatered = data.watered;
                data.watered = SingletonBehaviour<GameSave>.Instance.GetFarmingInfo(new Vector2Int(Position.x / 6, Position.y / 6), decorationData.sceneID) == FarmingTileInfo.Watered;
                if (!prevWatered && data.watered)
                {
                    onCropWatered?.Invoke(_seedItem.id);
                }
                firstPassed = data.watered;
            }

            // A stage-0 crop may only grow once watered, however its data was loaded.
            if (data.stage == 0)
            {
                firstPassed = data.watered;
            }
            
            _stage = StageFromTimePlanted();
            // Skips redrawing while a grow tween is pending, so the delayed pop-in is not
            // pre-empted.
            if (growTween == null || growTween.IsComplete())
            {
                SetCropSprite();
            }

            // Restores the particle state without saving or rebroadcasting, since the data came
            // from meta.
            Fertilize(data.fertilizerType, false);

            // Catch-up growth when enough days have passed since the stored stage.
            if (!FullyGrown && _stage > data.stage && firstPassed)
            {
                Grow();
            }
        }

        public override void SaveMeta()
        {
            data.watered = SingletonBehaviour<GameSave>.Instance.GetFarmingInfo(new Vector2Int(Position.x / 6, Position.y / 6), (short) sceneID) == FarmingTileInfo.Watered;
            meta = ZeroFormatterSerializer.Serialize(data);
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        /// <summary>
        /// Wraps the received bytes in position data for this crop and reloads through SetMeta.
        /// </summary>
        public override void ReceiveNewMeta(byte[] newMeta)
        {
            SetMeta(new DecorationPositionData()
            {
                id = id,
                meta = newMeta,
                sceneID = (short) sceneID,
                x = (ushort) Position.x,
                y = (ushort) Position.y,
                z = (sbyte) Position.z,
            });
        }

        /// <summary>
        /// When the crop is unwatered, dayPlanted is moved back so that elapsed time equals the
        /// current stage's threshold, which holds the stage in place. Example with daysToGrow
        /// [0,2,4], stage 1 and day 10: dayPlanted becomes 8 and elapsed is 2, which passes index 0
        /// (2-2&gt;=0) and fails index 1 (2-4&lt;0), so the stage stays 1.
        /// </summary>
        public override void UpdateMetaOvernight(ref DecorationPositionData decorationData)
        {
            if (!DeserializeMeta(decorationData.meta, ref data))
            {
                data.dayPlanted = SingletonBehaviour<DayCycle>.Instance.Time.Day;
                data.stage = 0;
            }

            if (!data.watered)
            {
                data.dayPlanted = SingletonBehaviour<DayCycle>.Instance.Time.Day - _seedItem.cropStages[data.stage].daysToGrow;
            }

            if (data.watered)
            {
                // Pre-waters the tile for the next day: always for alwaysWatered seeds, with 50%
                // chance for Water1 and 90% for Water2.
                if (_seedItem.alwaysWatered)
                {
                    SingletonBehaviour<TileManager>.Instance.Water(new Vector2Int(decorationData.x / 6, decorationData.y / 6), decorationData.sceneID);
                }

                if (data.fertilizerType == FertilizerType.Water1 && Utilities.Chance(0.5f))
                {
                    SingletonBehaviour<TileManager>.Instance.Water(new Vector2Int(decorationData.x / 6, decorationData.y / 6), decorationData.sceneID);
                }
                if (data.fertilizerType == FertilizerType.Water2 && Utilities.Chance(0.9f))
                {
                    SingletonBehaviour<TileManager>.Instance.Water(new Vector2Int(decorationData.x / 6, decorationData.y / 6), decorationData.sceneID);
                }
                
                // For neverWatered seeds, a watered tile is passed to Hoe.
                if (_seedItem.neverWatered)
                {
                    if (SingletonBehaviour<GameSave>.Instance.GetFarmingInfo(new Vector2Int(Position.x / 6, Position.y / 6), decorationData.sceneID) == FarmingTileInfo.Watered)
                    {
                        SingletonBehaviour<TileManager>.Instance.Hoe(new Vector2Int(decorationData.x / 6, decorationData.y / 6), decorationData.sceneID, true);
                    }
                }
            }

            // The tile is read after the watering above, so the saved flag reflects those changes
            // before the bytes are broadcast.
            data.watered = SingletonBehaviour<GameSave>.Instance.GetFarmingInfo(new Vector2Int(Position.x / 6, Position.y / 6), decorationData.sceneID) == FarmingTileInfo.Watered;
            decorationData.meta = ZeroFormatterSerializer.Serialize(data);
            SendNewMeta(decorationData.meta);
        }

        protected override void Awake()
        {
            base.Awake();
            // The shader receives the crop's world position each time its mesh is regenerated.
            MeshGenerator graphicGenerator = Graphics.GetComponent<MeshGenerator>();
            graphicGenerator.OnMeshGenerated += () =>
            {
                graphics.GetComponent<Renderer>().material.SetFloat("_xOffset", transform.position.x);
                graphics.GetComponent<Renderer>().material.SetFloat("_yOffset", transform.position.y);
                graphics.GetComponent<Renderer>().material.SetFloat("_ZVal", transform.position.z);
            };
            
            // The multiply runs before the modulo. For x = 100 that gives -0.001 % 10 - 0.008 =
            // -0.009 in both y and z.
            _growthStage.transform.position += new Vector3(0, -0.00001f * transform.position.x % 10 - 0.008f,  -0.00001f * transform.position.x % 10 - 0.008f);

            _fertilized = Instantiate(SingletonBehaviour<Prefabs>.Instance.fertilizedParticles, transform).gameObject;
        }

        #endregion
        
        protected float TimePassedSincePlanted()
        {
            return SingletonBehaviour<DayCycle>.Instance.Time.Day - data.dayPlanted;
        }

        /// <summary>
        /// Counts the stage thresholds reached, using the next stage's daysToGrow as the threshold
        /// and stopping at the first one missed. It also writes _stage. Example with [0,2,4] after
        /// 3 days: index 0 passes (3-2&gt;=0) and index 1 fails (3-4&lt;0), so the result is 1. It
        /// is clamped to the last stage.
        /// </summary>
        protected int StageFromTimePlanted()
        {
            _stage = 0;
            for (int i = 0; i < _seedItem.cropStages.Length - 1; i++)
            {
                if (TimePassedSincePlanted() - AdjustedDaysToGrow(i) >= 0)
                {
                    _stage++;
                }
                else
                {
                    break;
                }
            }
            
            return Mathf.Clamp(_stage, 0, _seedItem.cropStages.Length - 1);
        }

        /// <summary>
        /// Fire1 scales a threshold to 80% and Fire2 to 60%, both rounded up. For 4 days that gives
        /// ceil(3.2)=4 and ceil(2.4)=3.
        /// </summary>
        private int AdjustedDaysToGrow(int i)
        {
            int days = _seedItem.cropStages[i + 1].daysToGrow;
            
            if (data != null && data.fertilizerType == FertilizerType.Fire1)
            {
                days = Mathf.CeilToInt(days * 0.8f);
            }
            else if (data != null && data.fertilizerType == FertilizerType.Fire2)
            {
                days = Mathf.CeilToInt(days * 0.6f);
            }

            return days;
        }

        /// <summary>
        /// Returns true only when the crop wasn't already watered. Due growth starts after 0.1 s,
        /// and the data is then saved and broadcast.
        /// </summary>
        public virtual bool Water()
        {
            bool firstWatered = !data.watered;
            
            data.watered = true;
            _stage = StageFromTimePlanted();
            if (!FullyGrown && _stage > data.stage)
            {
                Grow(0.1f);
            }

            SaveMeta();
            SendNewMeta(meta);
            return firstWatered;
        }
        
        public void Fertilize(FertilizerType fertilizerType, bool sendMeta = true)
        {
            data.fertilizerType = fertilizerType;
            if (fertilizerType == FertilizerType.None)
            {
                _fertilized.SetActive(false);
            }
            else
            {
                _fertilized.SetActive(true);
                SetFertilizerPosition();
            }

            if (sendMeta)
            {
                SaveMeta();
                SendNewMeta(meta);
            }
        }

        /// <summary>
        /// Refused when the same fertilizer is already applied or the crop is past stage 1.
        /// </summary>
        public bool FertilizeFromPlayer(FertilizerType fertilizerType)
        {
            if (data.fertilizerType == fertilizerType || data.stage > 1)
            {
                return false;
            }
            
            Fertilize(fertilizerType);
            return true;
        }

        protected void SetFertilizerPosition()
        {
            // The particle's z offset follows the current stage's height.
            _fertilized.transform.position = transform.position + new Vector3(0.5f, 0.5f, -_seedItem.cropStages[_stage].height / 24f);
        }

        /// <summary>
        /// data.stage is committed at once, while visuals follow after the delay: stage1GrowTime
        /// when growing out of stage 0, otherwise a random 2 to 3 s. The old tween is killed so
        /// only the latest one fires. The last argument makes the delay ignore time scale.
        /// </summary>
        protected void Grow(float stage1GrowTime = 0.75f)
        {
            _stage = StageFromTimePlanted();
            float growTime = data.stage == 0 ? stage1GrowTime : UnityEngine.Random.Range(2f, 3f);
            data.stage = _stage;
            
            growTween?.Kill();
            growTween = DOVirtual.DelayedCall(growTime, () =>
            {
                SetCropSprite();
                SetFertilizerPosition();
                transform.DOScale(new Vector3(1f, 1.2f, 1f), 0.4f).From().SetEase(Ease.OutBounce);
                AudioManager.Instance.PlayOneShot(SingletonBehaviour<Prefabs>.Instance.cropPopupSound, Center, 0.25f, 0.1f);
            }, true);
        }

        public void GrowToMax()
        {
            _stage = _seedItem.cropStages.Length - 1;
            // Adding one and clamping still leaves the last stage index.
            _stage = Mathf.Clamp(_stage + 1, 0, _seedItem.cropStages.Length - 1);
            data.stage = _stage;
            meta = ZeroFormatterSerializer.Serialize(data);
            
            DOVirtual.DelayedCall(1, () =>
            {
                SetCropSprite();
                SetFertilizerPosition();
                transform.DOScale(new Vector3(1f, 1.15f, 1f), 0.4f).From().SetEase(Ease.OutBounce);
            }, true);
        }

        /// <summary>
        /// Draws data.stage, not _stage, and swaps the animator only if one exists. The quad's top
        /// corners are raised to the stage height in y and z, and the mesh is rebuilt.
        /// </summary>
        protected void SetCropSprite()
        {
            _growthStage.gameObject.SetActive(true);
            Animator cropAnimator = _growthStage.GetComponent<Animator>();
            if (cropAnimator)
            {
                cropAnimator.runtimeAnimatorController = _seedItem.cropStages[data.stage].animator;
            }
            _growthStage.sprite = _seedItem.cropStages[data.stage].sprite;
            _growthStage.transform.localPosition = new Vector3(_growthStage.transform.localPosition.x, _seedItem.cropStages[data.stage].offset, _growthStage.transform.localPosition.z);
            _growthStage.SetDefault();
            _growthStage.Squares[0].TopLeft = new Vector3(_growthStage.Squares[0].TopLeft.x, _seedItem.cropStages[data.stage].height, _seedItem.cropStages[data.stage].height);
            _growthStage.Squares[0].TopRight = new Vector3(_growthStage.Squares[0].TopRight.x, _seedItem.cropStages[data.stage].height, _seedItem.cropStages[data.stage].height);
            _growthStage.Flatten(false);
            _growthStage.GenerateMesh();

            _shadow.SetActive(false);
        }

        /// <summary>
        /// Sways only while the player moves faster than 0.1 units per second (squared speed 0.01)
        /// and no sway is already running. Offset is the player's horizontal distance from the
        /// crop's centre at x + 0.5. Horizontal movement gives a fixed strength of 1.19. Vertical
        /// movement fades with distance: an offset of 0.3 gives 0.7 × 1.4 = 0.98. The tween swings
        /// out and back, then makes a smaller reverse swing, then resets and clears _swaying.
        /// </summary>
        protected void OnTriggerStay2D(Collider2D col)
        {
            if (player && !_swaying && col.CompareTag("Player"))
            {
                if (player.Velocity.sqrMagnitude > 0.01f)
                {
                    _swaying = true;
                    
                    float offset = (transform.position + Vector3.right * 0.5f - player.transform.position).x;
                    float swayDirection;
                    if (Mathf.Abs(player.Velocity.x) > Mathf.Abs(player.Velocity.y))
                    {
                        swayDirection = Mathf.Sign(offset) * 1.4f * 0.85f;
                    }
                    else
                    {
                        swayDirection = Mathf.Sign(offset) * (1 - Mathf.Abs(offset)) * 1.4f;
                    }
                    
                    Renderer _renderer = _growthStage.GetComponent<Renderer>();
                    DOVirtual.Float(0, 0.45f * swayDirection, 0.16f, x => 
                    {
                        if (_renderer)
                        {
                            _renderer.material.SetFloat("_Sway", x);
                        }
                    }).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutSine).OnComplete(() =>
                    {
                        DOVirtual.Float(0, -0.125f * swayDirection, 0.1f, x =>
                        {
                            _renderer.material.SetFloat("_Sway", x);
                        }).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            if (_renderer)
                            {
                                _renderer.material.SetFloat("_Sway", 0);
                            }

                            _swaying = false;
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Only scythe hits on fully grown crops count. The drop value is a random roll in
        /// dropRange, plus 0.25 for Earth1, 0.5 for Earth2 and 0.1 with the Farming2c node. The
        /// loop spawns ceil(value - 1) crop items: 2.3 gives two, and a value of 1 or less gives
        /// none.
        /// </summary>
        public DamageHit ReceiveDamage(DamageInfo damageInfo)
        {
            if (damageInfo.hitType != HitType.Scythe || !FullyGrown)
            {
                return new DamageHit()
                {
                    hit = false,
                    damageTaken = 0
                };
            }

            // Harvest the plant
            float randomSeedDrop = UnityEngine.Random.Range(_seedItem.dropRange.x, _seedItem.dropRange.y) + (data.fertilizerType == FertilizerType.Earth1 ? 0.25f : 0f) + (data.fertilizerType == FertilizerType.Earth2 ? 0.5f : 0f);

            if (SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode("Farming2c", true))
            {
                randomSeedDrop += 0.1f;
            }

            for (int i = 0; i < randomSeedDrop - 1; i++)
            {
                Pickup.Spawn(
                    x: transform.position.x + 0.5f,
                    y: transform.position.y + Mathf.Sqrt(0.5f),
                    z: transform.position.z,
                    id: _cropItem.id,
                    amount: 1,
                    bounceAnimation: Pickup.BounceAnimation.Normal);
            }
            
            Player.Instance.AddEXP(ProfessionType.Farming, _seedItem.exp);
            AudioManager.Instance.PlayOneShot(SingletonBehaviour<Prefabs>.Instance.cropHit, transform.position, 0.25f, 0.1f);
            // The tile under the crop is reset through Farm before the crop object is deleted.
            SingletonBehaviour<TileManager>.Instance.Farm(new Vector2Int(Position.x, Position.y) / 6);
            SingletonBehaviour<GameManager>.Instance.DeleteObjectSubTile(Position, size, (int)ScenePortalManager.ActiveSceneIndex, false, true);

            return new DamageHit()
            {
                hit = true,
                damageTaken = 1
            };
        }

        /// <summary>
        /// Spawns one seed pickup and deletes the crop without harvesting.
        /// </summary>
        public void DropSeeds()
        {
            Pickup.Spawn(
                x: transform.position.x + 0.5f,
                y: transform.position.y + Mathf.Sqrt(0.5f),
                z: transform.position.z,
                id: _seedItem.id,
                amount: 1,
                bounceAnimation: Pickup.BounceAnimation.Normal);
            
            SingletonBehaviour<GameManager>.Instance.DeleteObjectSubTile(Position, size, (int)ScenePortalManager.ActiveSceneIndex, false, true);
        }
    }
}
