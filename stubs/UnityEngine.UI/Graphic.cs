// Stand-in for UnityEngine.UI's Graphic, Image and Text (the engine cannot be had here): plain
// state (color, material, sprite, text) on components; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		static Material s_DefaultUI;

		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Material m_Material;

		// The material UI graphics use when none is set.
		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
				return s_DefaultUI;
			}
		}

		public Color color
		{
			get => m_Color;
			set => m_Color = value;
		}

		public Material material
		{
			get => m_Material != null ? m_Material : defaultGraphicMaterial;
			set => m_Material = value;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite
		{
			get => m_Sprite;
			set => m_Sprite = value;
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = string.Empty;

		// Null is kept as an empty string, as in Unity.
		public string text
		{
			get => m_Text;
			set => m_Text = value ?? string.Empty;
		}
	}
}
