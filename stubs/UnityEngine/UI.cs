// Stand-in for UnityEngine.UI: Graphic, MaskableGraphic, Image, Text, Selectable, InputField, Scrollbar and
// ScrollRect. They draw nothing and take no input; they keep the values the game sets and reads back (colour,
// material, sprite, fill, text, scrollbar value and size).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultMaterial;

		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Material m_Material;

		public virtual Color color
		{
			get => m_Color;
			set => m_Color = value;
		}

		/// <summary>The material set, or the shared default UI material.</summary>
		public virtual Material material
		{
			get
			{
				if (m_Material) return m_Material;
				if (!s_DefaultMaterial) s_DefaultMaterial = new Material { name = "Default UI Material" };
				return s_DefaultMaterial;
			}
			set => m_Material = value;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum OriginHorizontal
		{
			Right = 1
		}

		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] int m_FillOrigin;

		public Sprite sprite
		{
			get => m_Sprite;
			set => m_Sprite = value;
		}

		public float fillAmount
		{
			get => m_FillAmount;
			set => m_FillAmount = Mathf.Clamp01(value);
		}

		public int fillOrigin
		{
			get => m_FillOrigin;
			set => m_FillOrigin = value;
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text
		{
			get => m_Text;
			set => m_Text = value;
		}
	}

	public class Selectable : UIBehaviour
	{
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";

		public string text
		{
			get => m_Text;
			set => m_Text = value ?? "";
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;

		public float value
		{
			get => m_Value;
			set => m_Value = Mathf.Clamp01(value);
		}

		public float size
		{
			get => m_Size;
			set => m_Size = Mathf.Clamp01(value);
		}
	}

	public class ScrollRect : UIBehaviour
	{
	}
}
