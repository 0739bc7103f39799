// Stand-in for TextMesh Pro's UI text (the plugin cannot be had here): plain state, a text string
// on top of the UI MaskableGraphic (color, enabled); nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_text = string.Empty;

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
