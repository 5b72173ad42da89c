// Stand-in for Unity's UI: scrolling and layout (ScrollRect, GridLayoutGroup and the RectOffset of
// namespace UnityEngine it pads with). They keep their content, position and settings; a drag sent by
// the Player host moves a ScrollRect's content.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Padding on the four sides of a rectangle, in pixels.
	/// </summary>
	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// Moves its content under the pointer along the allowed axes, keeps gliding after a release
	/// until the speed dies away, and raises onValueChanged in a frame in which the content moved.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		// Share of the speed kept after one second of gliding.
		private const float DecelerationRate = 0.135f;

		[SerializeField] private RectTransform m_Content;
		[SerializeField] private bool m_Horizontal = true;
		[SerializeField] private bool m_Vertical = true;
		[SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		private Vector2 m_Velocity;
		private bool m_Dragging;
		private Vector2 m_LastPosition;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content == null)
			{
				return;
			}
			m_Dragging = true;
			Vector2 step = Along(eventData.delta);
			m_Content.anchoredPosition += step;
			if (Time.unscaledDeltaTime > 0f)
			{
				m_Velocity = step / Time.unscaledDeltaTime;
			}
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}

		protected virtual void LateUpdate()
		{
			if (m_Content == null)
			{
				return;
			}
			float dt = Time.unscaledDeltaTime;
			if (!m_Dragging && m_Velocity != Vector2.zero)
			{
				m_Velocity *= Mathf.Pow(DecelerationRate, dt);
				if (m_Velocity.magnitude < 1f)
				{
					m_Velocity = Vector2.zero;
				}
				m_Content.anchoredPosition += m_Velocity * dt;
			}
			if (m_Content.anchoredPosition != m_LastPosition)
			{
				m_LastPosition = m_Content.anchoredPosition;
				m_OnValueChanged.Invoke(NormalizedPosition());
			}
		}

		private Vector2 Along(Vector2 v)
		{
			return new Vector2(m_Horizontal ? v.x : 0f, m_Vertical ? v.y : 0f);
		}

		// Where the view sits over the content, 0 to 1 on each axis (0 = left/bottom edge).
		private Vector2 NormalizedPosition()
		{
			RectTransform view = m_Content.parent as RectTransform;
			Rect viewRect = view != null ? view.rect : ((RectTransform)transform).rect;
			Rect c = m_Content.rect;
			Vector2 contentMin = m_Content.anchoredPosition + c.min;
			Vector2 slack = c.size - viewRect.size;
			return new Vector2(
				slack.x > 0f ? (viewRect.xMin - contentMin.x) / slack.x : 0f,
				slack.y > 0f ? (viewRect.yMin - contentMin.y) / slack.y : 0f);
		}
	}

	/// <summary>
	/// Base of the layouts: the padding inside the rect.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] private RectOffset m_Padding = new RectOffset();

		public RectOffset padding
		{
			get { return m_Padding; }
			set { m_Padding = value; }
		}
	}

	/// <summary>
	/// Lays children out in cells of cellSize with spacing between them.
	/// </summary>
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize
		{
			get { return m_CellSize; }
			set { m_CellSize = value; }
		}

		public Vector2 spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}
	}
}
