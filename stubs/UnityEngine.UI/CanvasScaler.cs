// Stand-in for UnityEngine.UI's CanvasScaler and HorizontalLayoutGroup (the engine cannot be had
// here). The scaler sets the canvas scale on its transform, as a screen-space overlay canvas does:
// scaleFactor, or with ScaleWithScreenSize the screen-to-reference ratio blended between width and
// height by matchWidthOrHeight. No layout is computed.
using System;

namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize
		}

		public ScaleMode uiScaleMode;
		public float scaleFactor = 1f;
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public float matchWidthOrHeight;

		void OnEnable() => Handle();
		void Update() => Handle();

		void Handle()
		{
			float scale = scaleFactor;
			if (uiScaleMode == ScaleMode.ScaleWithScreenSize)
			{
				float logWidth = MathF.Log2(Screen.width / referenceResolution.x);
				float logHeight = MathF.Log2(Screen.height / referenceResolution.y);
				scale = MathF.Pow(2f, Mathf.Lerp(logWidth, logHeight, matchWidthOrHeight));
			}
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}

	public class HorizontalLayoutGroup : MonoBehaviour
	{
	}
}
