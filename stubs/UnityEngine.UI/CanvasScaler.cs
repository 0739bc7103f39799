// Stand-in for UnityEngine.UI's CanvasScaler and HorizontalLayoutGroup (the engine cannot be had
// here). The scaler holds its reference resolution; the canvas keeps scale 1, as a canvas made for
// the 1920x1080 screen has. No layout is computed.
namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}

	public class HorizontalLayoutGroup : MonoBehaviour
	{
	}
}
