// Stand-in for UnityEngine's Collider2D and BoxCollider2D (the engine cannot be had here): plain
// settings read by Physics2D, which works out the box in the world from the transform.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
	}
}
