// Stand-in for Unity's UI: the graphics (Graphic, Image, Text, Mask, Outline) and the text types of
// namespace UnityEngine they use. Each keeps what it would draw — sprite, fill, colour, string, font
// size — and draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3,
	}

	/// <summary>
	/// The lines a Text was last laid out into. Without font metrics a line ends only at a line break.
	/// </summary>
	public sealed class TextGenerator
	{
		public int lineCount { get; private set; }

		internal void Populate(string text)
		{
			lineCount = string.IsNullOrEmpty(text) ? 0 : text.Split('\n').Length;
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// Base of every UI element that would be drawn: its colour, material and draw alpha.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private Material m_Material;
		[SerializeField] private bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				if (r == null)
				{
					r = gameObject.AddComponent<CanvasRenderer>();
				}
				return r;
			}
		}

		/// <summary>
		/// Fades the draw alpha (not the colour) to alpha over duration seconds.
		/// </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.FadeAlpha(alpha, duration, ignoreTimeScale);
		}
	}

	/// <summary>
	/// A Graphic that a Mask can clip.
	/// </summary>
	public abstract class MaskableGraphic : Graphic
	{
	}

	/// <summary>
	/// Shows a sprite, or its override sprite when one is set, filled by fillAmount.
	/// </summary>
	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		private Sprite m_OverrideSprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		/// <summary>
		/// The sprite shown: the override when set, the Image's own sprite otherwise.
		/// </summary>
		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
			set { m_OverrideSprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}

		/// <summary>
		/// Sizes the rect to the shown sprite's pixel size.
		/// </summary>
		public virtual void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s == null)
			{
				return;
			}
			RectTransform rt = rectTransform;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}

		/// <summary>
		/// Whether a ray at screenPoint hits the image. Without an alpha test every point of the rect does.
		/// </summary>
		public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
		{
			return true;
		}
	}

	/// <summary>
	/// Holds a string with its font, style, size, line spacing and colour.
	/// </summary>
	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Font m_Font;
		[SerializeField] private FontStyle m_FontStyle;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private float m_LineSpacing = 1f;
		private TextGenerator m_Generator;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				m_Text = value ?? "";
				SetAllDirty();
			}
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		/// <summary>
		/// The layout of the text as of the last rebuild.
		/// </summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				if (m_Generator == null)
				{
					m_Generator = new TextGenerator();
					m_Generator.Populate(m_Text);
				}
				return m_Generator;
			}
		}

		/// <summary>
		/// Lays the text out again.
		/// </summary>
		public void SetAllDirty()
		{
			cachedTextGenerator.Populate(m_Text);
		}
	}

	/// <summary>
	/// Clips its children to its graphic.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
	}

	/// <summary>
	/// Base of the effects that change a graphic's mesh.
	/// </summary>
	public abstract class BaseMeshEffect : UIBehaviour
	{
	}

	/// <summary>
	/// A copy of the graphic drawn offset behind it in effectColor.
	/// </summary>
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; }
		}
	}

	/// <summary>
	/// A Shadow drawn on all four sides: a text outline.
	/// </summary>
	public class Outline : Shadow
	{
	}
}
