/*
 * Resizes its RectTransform to fit a TMP_Text's preferred size plus padding on the selected axes.
 * It also runs in edit mode, and the high execution order makes it run after most scripts. Update
 * calls LateUpdate, so the check runs twice per frame. Resizing happens only when the text or the
 * rect size has changed, or after Refresh.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace Wish
{
	[DefaultExecutionOrder(100000)]
	[ExecuteInEditMode()]
	public class TextSizer : MonoBehaviour
	{
		/// <summary>
		/// Bit flags; Both combines the two axes.
		/// </summary>
		public enum Mode { None = 0x00, Horizontal = 0x01, Vertical = 0x02, Both = Horizontal | Vertical }
		public TMP_Text text;
		/// <summary>
		/// Only maxSize has an initializer, a width of 1000 and unlimited height; padding and
		/// minSize default to zero.
		/// </summary>
		public Vector2 padding, minSize, maxSize = new Vector2(1000, float.PositiveInfinity);
		public Mode controlAxes = Mode.Both;

		protected string lastText;
		protected Vector2 lastSize;
		protected bool forceRefresh = false;

		/// <summary>
		/// On an axis that is not controlled, min and max both equal the current size minus
		/// padding. This pins that axis and makes the text wrap within it.
		/// </summary>
		protected virtual float MinX
		{
			get
			{
				if ((Mode.Horizontal & controlAxes) != 0)
				{
					return minSize.x;
				}

				return GetComponent<RectTransform>().rect.width - padding.x;
			}
		}

		protected virtual float MinY
		{
			get
			{
				if ((Mode.Vertical & controlAxes) != 0)
				{
					return minSize.y;
				}

				return GetComponent<RectTransform>().rect.height - padding.y;
			}
		}

		protected virtual float MaxX
		{
			get
			{
				if ((Mode.Horizontal & controlAxes) != 0)
				{
					return maxSize.x;
				}

				return GetComponent<RectTransform>().rect.width - padding.x;
			}
		}

		protected virtual float MaxY
		{
			get
			{
				if ((Mode.Vertical & controlAxes) != 0)
				{
					return maxSize.y;
				}

				return GetComponent<RectTransform>().rect.height - padding.y;
			}
		}

		protected virtual void Update()
		{
			LateUpdate();
		}

		protected virtual void LateUpdate()
		{
			CheckToUpdateTextSize();
		}

		public void CheckToUpdateTextSize()
		{
			RectTransform rt = GetComponent<RectTransform>();

			if (text != null)
			{
				// The text is compared by content, so setting the same string again does not
				// resize.
				if (forceRefresh || text.text != lastText || lastSize != rt.rect.size)
				{
					UpdateTextSize(rt);
				}
			}
		}

		public void UpdateTextSize(RectTransform rt)
		{
			lastText = text.text;

			// For example, a preferred width of 1200 is clamped to 1000 and then gets 20 of
			// padding, giving 1020.
			var size = text.GetPreferredValues(MaxX, MaxY);
			size.x = Mathf.Clamp(size.x, MinX, MaxX);
			size.y = Mathf.Clamp(size.y, MinY, MaxY);
			size += padding;

			if ((Mode.Horizontal & controlAxes) != 0)
			{
				rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
			}

			if ((Mode.Vertical & controlAxes) != 0)
			{
				rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
			}

			// Storing the size after the change lets the next check see no difference, so the
			// resize does not repeat every frame.
			lastSize = rt.rect.size;
			forceRefresh = false;
		}

		public virtual void Refresh()
		{
			forceRefresh = true;
		}
	}
}
