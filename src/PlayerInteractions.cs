/*
 * Tracks what the player can interact with and shows a prompt and an outline for the chosen
 * target. Trigger enter and exit add and remove proximity interactables, counted per object so
 * that overlapping colliders do not drop an object early, and AddMouseInteractable fills a
 * separate mouse list. Update prunes destroyed or disabled entries and sorts the proximity list by
 * distance. LateUpdate then takes the nearest proximity entry, or the first mouse entry if none is
 * near, targets it and places the prompt. GetInteractionType reads the target chosen in the last
 * LateUpdate.
 */
namespace Wish
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DG.Tweening;
	using Sirenix.Utilities;
	using UnityEngine;
    using UnityEngine.Rendering;
    using UnityEngine.SceneManagement;
    using UnityEngine.Serialization;
	using UnityEngine.UI;
	using Debug = UnityEngine.Debug;

	public class PlayerInteractions : MonoBehaviour
	{
		private WorldInteraction worldInteraction;
		private MeshGenerator outline;

		/// <summary>
		/// Returns the nearest proximity object after the last sort; mouse interactables are never
		/// returned here.
		/// </summary>
		public IInteractable FirstInteractable => GetMainTarget();
		
		/// <summary>
		/// Holds one entry per interaction text of each nearby object, with the text index stored
		/// in interactionType.
		/// </summary>
		public List<Interaction> Interactables { get; private set; } = new List<Interaction>();
		/// <summary>
		/// Counts the trigger enters an object has had without a matching removal. Its entries
		/// leave Interactables only when this count reaches zero.
		/// </summary>
		public Dictionary<IInteractable, int> interactionCount = new Dictionary<IInteractable, int>();
		public List<IInteractable> MouseInteractables { get; private set; } = new List<IInteractable>();

		private Interaction currentTarget;

		private Tween fadeTween;
		private CanvasGroup canvasGroup;

		private bool mainTargetIsMouseInteractable;

		private int interactionIndex = 0;

		/// <summary>
		/// The prompt and the outline outlive scene loads and are unparented, so LateUpdate
		/// positions them in world space.
		/// </summary>
		void Start()
		{
			worldInteraction = Instantiate(Prefabs.Instance.interaction);
			canvasGroup = worldInteraction.transform.GetChild(0).GetComponent<CanvasGroup>();
			DontDestroyOnLoad(worldInteraction.gameObject);
			worldInteraction.gameObject.SetActive(false);

			GameObject visualOutline = new GameObject("Outline");
			visualOutline.transform.parent = null;
			DontDestroyOnLoad(visualOutline);
			outline = visualOutline.AddComponent<MeshGenerator>();
			outline.shader = Resources.Load<Material>("Materials/Outline");
		}

		void OnEnable()
		{
			SceneManager.sceneUnloaded += ClearInteractables;
		}

		void OnDisable()
		{
			SceneManager.sceneUnloaded -= ClearInteractables;
		}

		/// <summary>
		/// On scene unload only the entry list is cleared; the counts in interactionCount are kept.
		/// </summary>
		void ClearInteractables(Scene scene)
		{
			Interactables.Clear();
		}

		void Update()
		{
			if (!Player.Instance)
			{
				return;
			}

			// The loops iterate over copies because RemoveInteractable and RemoveMouseInteractable
			// change the lists. Equals(null) catches destroyed Unity objects, which a plain null
			// check through the interface misses.
			foreach (var interactable in Interactables.ToArray())
			{
				if (interactable.interactable == null || interactable.interactable.Equals(null))
				{
					RemoveInteractable(interactable.interactable);
					continue;
				}
				var ip = interactable.interactable.InteractionPoint;
				if (!ip.transform || !ip.transform.gameObject || !ip.canInteract || ip.interactionType == InteractionType.MouseOnly)
				{
					RemoveInteractable(interactable.interactable);
				}
				else if (interactable != currentTarget)
				{
					interactable.interactable.UnTarget();
				}
			}
			foreach (var interactable in MouseInteractables.ToArray())
			{
				if (interactable == null || interactable.Equals(null))
				{
					RemoveMouseInteractable(interactable);
					continue;
				}
				var ip = interactable.InteractionPoint;
				if (!ip.transform || !ip.transform.gameObject || !ip.canInteract || ip.interactionType == InteractionType.None)
				{
					RemoveMouseInteractable(interactable);
				}
				else if ((object)interactable != currentTarget)
				{
					interactable.UnTarget();
				}
			}
			// Distance is measured from the player to the interaction point shifted by (0.5, 0.5),
			// with z ignored. A point at (2, 0), with the player at the origin, scores about 2.55.
			Interactables = Interactables.OrderBy(x => Vector2.Distance((Vector2)Player.Instance.transform.position, x.interactable.InteractionPoint.transform.position + new Vector3(0.5f, 0.5f))).ToList();
		}


        private void LateUpdate()
        {
            // Whether the prompt was visible last frame decides if the fade-in replays. The prompt
            // is hidden first and shown again only if a target remains.
            bool update = worldInteraction.gameObject.activeInHierarchy;

			worldInteraction.gameObject.SetActive(false);
			if (Interactables.Count <= 0 && MouseInteractables.Count <= 0)
            {
				outline.gameObject.SetActive(false);
				return;
            }

			if (!update)
            {
				// Completes any running tweens, then slides the prompt in from 0.35 units along
				// local z and fades alpha from 0.1 to 1 over 0.35 s.
				canvasGroup.transform.DOKill(true);
				canvasGroup.transform.DOLocalMoveZ(0.35f, 0.3f).From(true);
				canvasGroup.alpha = 0.1f;
				canvasGroup.DOFade(1, 0.35f);
			}
			worldInteraction.gameObject.SetActive(true);

			interactionIndex = 0;

			interactionIndex = Mathf.Clamp(interactionIndex, 0, Interactables.Count - 1);

			worldInteraction.SetInteractionImage(interactionIndex);

			// A hovered mouse interactable is the target only when no proximity entry is near.
			mainTargetIsMouseInteractable = Interactables.Count <= 0;
			// A mouse target is wrapped in a new Interaction every frame, with text index 0.
			currentTarget = mainTargetIsMouseInteractable ? new Interaction() { interactable = MouseInteractables[0], interactionType = 0 } : Interactables[0];
			var ip = currentTarget.interactable.InteractionPoint;
			currentTarget.interactable.Target();
			// A blank text for the chosen index moves the prompt 1000 units aside and hides the
			// outline, rather than deactivating the prompt.
			if (ip.interactionText[currentTarget.interactionType].IsNullOrWhitespace())
			{
				worldInteraction.transform.position = ip.interactionPoint + new Vector3(1000f, -0.05f, -0.05f);
				worldInteraction.SetInteractionText(null);
				outline.gameObject.SetActive(false);
				return;
			}
			if (!mainTargetIsMouseInteractable)
			{
				worldInteraction.interactionObject.SetActive(true);
				if (Interactables.Count > 1)
				{
					// The prompt rises 0.275 per extra entry. With 3 entries the y and z offsets
					// are -1.05 + 2 × 0.275 - 10 = -10.5; with 1 entry the else branch gives
					// -11.05, the same result the formula would give.
					worldInteraction.transform.position = ip.interactionPoint + new Vector3(0.125f, -1.05f + (Interactables.Count - 1) * 0.275f - 10, -1.05f + (Interactables.Count - 1) * 0.275f - 10);
				}
				else
				{
					worldInteraction.transform.position = ip.interactionPoint + new Vector3(0.125f, -1.05f - 10, -1.05f - 10);
				}
			}
			else
            {
				worldInteraction.interactionObject.SetActive(false);
				var _mousePosition = Utilities.MousePositionExact();
				// A mouse target puts the prompt just right of and below the cursor, with the
				// interaction icon hidden.
				worldInteraction.transform.position = new Vector3(_mousePosition.x, _mousePosition.y,0) + new Vector3(0.05f, -0.05f - 10f, -9.9f);
			}
			var textList = new List<string>();
			// The text shown is always the target's first text, whatever its interactionType.
			textList.Add(currentTarget.interactable.InteractionPoint.interactionText[0]);
			worldInteraction.SetInteractionText(textList);
			// The outline copies sprite and flip from the first MeshGenerator under the target and
			// sits 0.005 lower in y and z. Targets without a MeshGenerator get no outline.
			var meshGenerator = ip.transform.GetComponentInChildren<MeshGenerator>();
			if (meshGenerator)
			{
				outline.gameObject.SetActive(true);
				outline.enabled = true;
				outline.transform.position = meshGenerator.transform.position + new Vector3(0, -0.005f, -0.005f);
				outline.sprite = meshGenerator.sprite;
				outline.flip = meshGenerator.flip;
				outline.SetDefault();
			}
			else
			{
				outline.gameObject.SetActive(false);
			}
		}

		private void OnTriggerEnter2D(Collider2D collider)
		{
			if (!isActiveAndEnabled)
			{
				return;
			}
			// The IInteractable is looked up on the rigidbody when the collider has one, and
			// otherwise on the collider's own object. MouseOnly points are ignored.
			IInteractable interactable = collider.attachedRigidbody ? collider.attachedRigidbody.GetComponent<IInteractable>() : collider.GetComponent<IInteractable>();
			if (interactable != null && interactable.InteractionPoint.interactionType != InteractionType.MouseOnly)
			{
				if (interactable.InteractionPoint.canInteract)
				{
					AddInteractable(interactable);
				}
				else
				{
					// Entering while canInteract is false lowers the count by one instead of
					// adding an entry.
					RemoveInteractable(interactable);
				}
				
			}
		}

		private void OnTriggerStay2D(Collider2D collider)
		{

		}

		private void OnTriggerExit2D(Collider2D collider)
		{
			IInteractable interactable = collider.attachedRigidbody ? collider.attachedRigidbody.GetComponent<IInteractable>() : collider.GetComponent<IInteractable>();
			// UnTarget and EndInteract run only when this exit removed the last count.
			if (interactable != null && interactable.InteractionPoint.interactionType != InteractionType.MouseOnly && RemoveInteractable(interactable))
			{
				interactable.UnTarget();
				interactable.EndInteract((int)InteractionType.None);
			}
		}

		/// <summary>
		/// Example: an object with two texts that enters through two colliders gets two entries
		/// (types 0 and 1) and a count of 2. One exit leaves it listed with a count of 1.
		/// </summary>
		public void AddInteractable(IInteractable interactable)
		{
			for (int i = 0; i < interactable.InteractionPoint.interactionText.Count; i++)
            {
				AddInteractable(new Interaction() { interactable = interactable, interactionType = i });
            }

			if (interactionCount.ContainsKey(interactable))
				interactionCount[interactable] += 1;
			else
				interactionCount[interactable] = 1;
		}

		public void AddInteractable(Interaction interactable)
		{
			// An object that enters again does not duplicate entries that share its text index.
			if (!Interactables.Any(x => x.interactable == interactable.interactable && x.interactionType == interactable.interactionType))
			{
				Interactables.Add(interactable);
			}
		}

		public bool RemoveInteractable(IInteractable interactable)
		{
			if(interactionCount.ContainsKey(interactable))
            {
				interactionCount[interactable] -= 1;
				if(interactionCount[interactable] <= 0)
                {
					interactionCount.Remove(interactable);
                    // Returns true only when the last count goes and at least one entry was
                    // removed. An object that was never counted returns false and nothing changes.
                    return Interactables.RemoveAll(x => x.interactable == interactable) > 0;
                }
            }
			return false;
		}

		public void AddMouseInteractable(IInteractable interactable)
        {
			if(!MouseInteractables.Contains(interactable))
            {
				MouseInteractables.Add(interactable);
			}
        }

		public void RemoveMouseInteractable(IInteractable interactable)
        {
			MouseInteractables.Remove(interactable);
		}

        public void ClearInteractables()
        {
            Interactables.Clear();
        }

		private IInteractable GetMainTarget()
        {
			if (Interactables.Count <= 0)
				return null;
			else
				return Interactables[0].interactable;
        }

		/// <summary>
		/// Returns None when nothing is near, even if a mouse target is being shown.
		/// </summary>
		public int GetInteractionType()
        {
			if (Interactables.Count <= 0)
				return (int)InteractionType.None;
			return currentTarget.interactionType;
		}
	}

	public class Interaction
    {
		public int interactionType;
		public IInteractable interactable;
	}
}
