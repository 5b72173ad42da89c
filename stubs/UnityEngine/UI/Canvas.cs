// Stand-in for Unity's UI: the canvas types of namespace UnityEngine (Canvas, CanvasGroup, CanvasRenderer,
// RenderMode). They keep their settings; nothing is drawn.

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	/// <summary>
	/// Root of a UI tree, or a nested canvas that sorts its children by its own order.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}

	/// <summary>
	/// Alpha shared by every graphic under the object.
	/// </summary>
	public sealed class CanvasGroup : Behaviour
	{
		private float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}
	}

	/// <summary>
	/// Carries a graphic's draw alpha, which CrossFadeAlpha moves over time apart from the
	/// graphic's colour. A running fade is evaluated from the clock when the alpha is read.
	/// </summary>
	public sealed class CanvasRenderer : Component
	{
		private float m_From = 1f;
		private float m_To = 1f;
		private float m_Start;
		private float m_Duration;
		private bool m_Unscaled;

		private float Now
		{
			get { return m_Unscaled ? Time.unscaledTime : Time.time; }
		}

		public float GetAlpha()
		{
			if (m_Duration <= 0f)
			{
				return m_To;
			}
			return Mathf.Lerp(m_From, m_To, (Now - m_Start) / m_Duration);
		}

		public void SetAlpha(float alpha)
		{
			m_From = m_To = alpha;
			m_Duration = 0f;
		}

		internal void FadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			m_From = GetAlpha();
			m_To = alpha;
			m_Unscaled = ignoreTimeScale;
			m_Start = Now;
			m_Duration = duration;
		}
	}
}
