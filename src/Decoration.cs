/*
 * Holds a placeable world object on a grid where one unit spans six cells and the y distance is
 * scaled by the square root of two. Setting Position registers the footprint with GameManager.
 * Pre-placed objects work out that position from their transform once GameManager exists. Player
 * or enemy colliders standing a unit or more above the object fade its renderers while any of them
 * remain. A byte-array meta blob holds per-object state, decoded by DeserializeMeta, and
 * subclasses override hooks to save, send, receive and update it.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish {
	public class Decoration : Entity {

		[Header("Decoration Settings")]
		public Vector2Int size = Vector2Int.one;
		public Vector2Int placementSize = Vector2Int.one;
		public bool pickaxeable = true;
        public Vector2Int offset = Vector2Int.zero;

        public bool placeableOnTables = false;
        public bool placeableOnWalls = false;
        public bool placeableAsRug = false;

        public bool fadeWhenBehind = false;

        public bool placed = false;

        [HideInInspector] public int id { get; set; } = -1;
		private Vector3Int _position = Vector3Int.zero;
		
		[OnValueChanged("SetTransformPosition")]
		public Vector3Int Position {
			get => _position;
			set {
				_position = value;
				// Pre-placed objects are never registered through this setter.
				if(!prePlaced && size.x > 0 && size.y > 0) SingletonBehaviour<GameManager>.Instance?.SetObjectSubTile(_position, size, this);
				// Each assignment adds a tiny y and z offset proportional to the x position, and
				// these offsets add up over repeated assignments.
				if(graphics) graphics.position += new Vector3(0, -.00001f * transform.position.x % 10, -.00001f * transform.position.x % 10);
			}
		}

		/// <summary>
		/// Counts as placed when the flag is set or a nonzero sceneID has been assigned.
		/// </summary>
		public bool Placed => placed || sceneID != 0;

		[ShowIfAttribute("placed", true)]
		public Placeable placeable;
		
		[HideInInspector] public int sceneID { get; set; }

        [HideInInspector] public byte[] meta { get; set; }
		
		public bool canBeDestroyedFromDecoration = true;

		public virtual bool Pickaxeable => pickaxeable;
        public bool axeable = false;

        /// <summary>
        /// Example: a 6 by 6 footprint gives a point 0.5 right of and 0.25 above the pivot.
        /// </summary>
        public Vector3 Center => new Vector3(transform.position.x + (size.x / 6f) / 2, transform.position.y + (size.y / 6f) / 4, transform.position.z);
		
		public virtual bool Breakable => true;

        /// <summary>
        /// A new object is built on each read, placed half the width to the right and lifted by the
        /// 0.7071 pair on y and z.
        /// </summary>
        public virtual InteractionInfo InteractionPoint => new InteractionInfo() {
            interactionText = new System.Collections.Generic.List<string>{ "Open"},
            transform = transform,
            interactionPoint = transform.position + new Vector3((float)size.x/ 6, -0.005f, -0.005f) + new Vector3(0, 0.7071068f, -0.7071068f),
        };

		protected bool prePlaced = false;

		protected Player player;

		public bool localOnly = false;

        protected Renderer[] renderers;


		protected override void Awake() {
            base.Awake();
			// Only children of an object named Pre-Placed count as pre-placed, and this decides
			// what OnEnable does and whether the Position setter registers.
			prePlaced = transform.parent && transform.parent.name.Equals("Pre-Placed");
            renderers = GetComponentsInChildren<Renderer>();
        }
        
        
		protected virtual void OnEnable() {
			// If GameManager is not ready yet, the work waits for its initialized event.
			if(!prePlaced) return;
			if(GameManager.Instance) {
				player = Player.Instance;
				// A zero Position means none has been assigned yet.
				if(Position == Vector3Int.zero) UpdatePosition();
			} else {
				GameManager.onGameManagerInitialized += delegate {
					player = Player.Instance;
					if(Position == Vector3Int.zero) UpdatePosition();
				};
			}
		}
		private System.Collections.IEnumerator DelayUpdatePosition() {
			yield return null;
			if(!isActiveAndEnabled) yield break;
			player = Player.Instance;
		}
		public void UpdatePosition() {
			player = Player.Instance;
			// Example: a transform at (1, 2, 0.5) gives x = 6 and y = (int)(1.503·6/1.4142) = 6,
			// while z is kept. The 0.003 keeps values just under a whole cell from truncating
			// down.
			if(Position == Vector3Int.zero) {
				Position = new Vector3Int(
					(int)(transform.position.x * 6f + 0.003f), 
					(int)((transform.position.y - transform.position.z + 0.003f) * 6f / 1.4142135f), 
					Position.z
				);
			}
		}
		public void GetPosition() {
			// Same conversion as UpdatePosition, but it always overwrites, even when a position is
			// already set.
			Position = new Vector3Int(
					(int)(transform.position.x * 6f + 0.003f), 
					(int)((transform.position.y - transform.position.z + 0.003f) * 6f / 1.4142135f), 
					Position.z
				);
		}
		protected void SetTransformPosition() {
		}

		[Button]
		protected void SetColliderSize(int x, int y) {
			var collider = GetComponent<BoxCollider2D>();
			if(!collider)return;
			// Example: 6 by 6 cells give a 1 by 1.414 box, and the half-size offset puts its
			// corner on the pivot.
			collider.size = new Vector2(x / 6f, (y / 6f)*1.4142135f);
			collider.offset = collider.size / 2;
			collider.isTrigger = false;
		}
		
		protected virtual void OnDisable() {
			if(GameManager.ApplicationQuitting || GameManager.SceneTransitioning) return;
			if(!SingletonBehaviour<GameManager>.Instance) return;
		}
		protected virtual void OnTriggerStay2D(Collider2D collider) {
			// Each collider starts the fade only once while it stays inside.
			if(fadeObjects.Contains(collider))
				return;
			// Only colliders at least one unit higher in y than this object cause fading.
			if(collider.transform.position.y - transform.position.y < 1f)
				return;
            
			EnemyAI enemyAI = collider.GetComponent<EnemyAI>();
			if(fadeWhenBehind) {
				if(collider.GetComponent<Player>() || (enemyAI && enemyAI is not NPCAI)) {
					fadeObjects.Add(collider);
					fadeCount += 1;
					// The first collider starts a 0.33 s fade to 40% alpha, and later colliders
					// only raise the count.
					if(fadeCount == 1) {
                        foreach(var rend in renderers) {
							if(rend.material.HasProperty("_Color")) {
								Color treeColor = rend.material.GetColor("_Color");
								DOTween.ToAlpha(() => treeColor, x => rend.material.SetColor("_Color", x), .4f, .33f).SetEase(Ease.Linear);
							}
                        }
					}
				}
			}
		}
		protected virtual void OnTriggerExit2D(Collider2D collider) {
			if(!fadeObjects.Contains(collider))
				return;
            
			EnemyAI enemyAI = collider.GetComponent<EnemyAI>();
			if(fadeWhenBehind) {
				if(collider.GetComponent<Player>() || (enemyAI && enemyAI is not NPCAI)) {
					fadeObjects.Remove(collider);
					fadeCount -= 1;
					// Full alpha returns once the last fading collider leaves.
					if(fadeCount <= 0) {
                        foreach(var rend in renderers) {
							if(rend.material.HasProperty("_Color")) {
								Color treeColor = rend.material.GetColor("_Color");
								DOTween.ToAlpha(() => treeColor, x => rend.material.SetColor("_Color", x), 1f, .33f).SetEase(Ease.Linear);
							}
                        }
					}
				}
			}
		}

        /// <summary>
        /// Colliders currently causing the fade, and fadeCount tracks how many there are.
        /// </summary>
        protected HashSet<Collider2D> fadeObjects = new HashSet<Collider2D>();
		protected byte fadeCount = 0;

		private Tween redTween = null;
		/// <summary>
		/// Set by SetRed and cleared one frame later, so further calls in the same frame do
		/// nothing.
		/// </summary>
		private bool setRedThisFrame;
		
		public void SetRed() {
			if(renderers == null || setRedThisFrame) return;
			redTween?.Kill();
			foreach(Renderer rend in renderers) {
				if(rend && rend.material.HasProperty("_Color")) {
					// Jumps to 40% red, then tweens from 45% back to white over 0.2 s, and
					// redTween keeps only the last renderer's tween.
					rend.material.SetColor("_Color", Color.Lerp(Color.white, Color.red, 0.4f));
					redTween = DOVirtual.Float(0.45f, 0f, .2f, x => {
						if(rend)
							rend.material.SetColor("_Color", Color.Lerp(Color.white, Color.red, x));
					}).SetEase(Ease.Linear);
				}
			}
			setRedThisFrame = true;
			// If the coroutine does not start, setRedThisFrame stays true and later SetRed calls
			// return early.
			if(!GameManager.SceneTransitioning && this && !this.Equals(null) && gameObject && isActiveAndEnabled)
				StartCoroutine(UnSetRedRoutine());
		}

		private System.Collections.IEnumerator UnSetRedRoutine() {
			yield return null;
			setRedThisFrame = false;
		}
		
		/// <summary>
		/// Stops the last red tween and sets each renderer that has a _Color back to white.
		/// </summary>
		public void CancelRed() {
			if(renderers == null) return;
			redTween?.Kill();
			foreach(Renderer rend in renderers) {
				if(rend.material.HasProperty("_Color")) {
					rend.material.SetColor("_Color", Color.white);
				}
			}
		}

		public Vector3 HitPosition {
			get {
				// Middle of the footprint: half the width in x, and half the height divided by √2
				// raised in y and lowered in z.
				return transform.position + new Vector3((float)size.x / 6 / 2, (float)size.y / 6 / 2 / 1.4142135f, -(float)size.y / 6 / 2 / 1.4142135f);
			}
		}

        public virtual void SetMeta(DecorationPositionData decorationData) {
			meta = decorationData.meta;
        }
		
		public virtual void SendNewMeta(byte[] newMeta) {
		}
		
		
		public virtual void ReceiveNewMeta(byte[] newMeta) {
		}

        public virtual void UpdateMetaOvernight(ref DecorationPositionData decorationData) {

        }

		protected static float TimeFromDate(System.DateTime date) {
			// Example: day 2 at 03:15:30 gives 15 + 180 + 2880 + 0.5 = 3075.5 minutes.
			return date.Minute + date.Hour * 60 + date.Day * 24 * 60 + date.Second / 60f;
		}
	
		/// <summary>
		/// Returns true only when meta is non-empty and decoding gives a non-null value. Null or
		/// empty meta, or a logged decoding exception, leaves a fresh T in data.
		/// </summary>
		public static bool DeserializeMeta<T>(byte[] meta, ref T data) where T : new() {
			if(meta != null && meta.Length > 0) {
				try {
					data = ZeroFormatter.ZeroFormatterSerializer.Deserialize<T>(meta);
				} catch(System.Exception e) {
					UnityEngine.Debug.Log(e);
					data = new T();
					return false;
				}
				if(data != null) { 
					return true;
				} else {
					return false;
				}
			} else {
				data = new T();
				return false;
			}
		}

		[ContextMenu("Set Size")]
		protected virtual void SetSize() {
			// Divides the child MeshGenerator's MaxX and MaxY by 4 (÷24×6), so a MaxX of 48 gives
			// a width of 12, then draws the box at the footprint's center.
			size = new Vector2Int((int)(GetComponentInChildren<MeshGenerator>().MaxX/24f*6), (int)(GetComponentInChildren<MeshGenerator>().MaxY/24f*6));
			Utilities.DrawBox(transform.position + new Vector3((float)size.x, (float)size.y) / 6 / 2, size / 6, 0, Vector2.zero, 0);
		}

		public virtual void SaveMeta() { }
    }
}
