// Stand-in for UnityEngine's Camera and Canvas (the engine cannot be had here). The camera does a
// real perspective projection from its transform (looking along its forward axis, vertical
// fieldOfView) onto its pixelRect of the screen; screen z is the depth in world units. Nothing is
// rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		[SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);   // in screen fractions

		// Unity's is the first enabled camera tagged MainCamera; there are no tags here, so it is
		// the first enabled camera of the scene.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
					if (camera.isActiveAndEnabled) return camera;
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				Rect r = m_NormalizedViewPortRect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
			set => m_NormalizedViewPortRect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
		}

		public float aspect => pixelRect.width / pixelRect.height;

		// Half the visible height at a depth.
		float HalfHeight(float depth) => depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			Rect r = pixelRect;
			float halfHeight = HalfHeight(p.z);
			float halfWidth = halfHeight * aspect;
			return new Vector3(r.x + (p.x / halfWidth + 1f) * 0.5f * r.width, r.y + (p.y / halfHeight + 1f) * 0.5f * r.height, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float halfHeight = HalfHeight(position.z);
			float halfWidth = halfHeight * aspect;
			float x = ((position.x - r.x) / r.width * 2f - 1f) * halfWidth;
			float y = ((position.y - r.y) / r.height * 2f - 1f) * halfHeight;
			return transform.TransformPoint(new Vector3(x, y, position.z));
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}
}
