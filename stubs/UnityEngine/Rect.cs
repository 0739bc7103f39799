// Stand-in for UnityEngine's Rect (the engine cannot be had here): a 2D rectangle from its
// lower-left corner, width and height (the camera's pixelRect).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
}
