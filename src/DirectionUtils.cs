/*
 * Maps a direction to an angle in degrees counterclockwise from right: Right 0, Up 90, Left 180,
 * Down 270. Any other value gives 0.
 */
using UnityEngine;

namespace WeldeMex
{
	public static class DirectionUtils
	{
		public static float DirectonToAngle(Direction dir)
		{
			float angle = 0f;
			switch (dir)
			{
				case Direction.Right:
					angle = 0f;
					break;
				case Direction.Left:
					angle = 180f;
					break;
				case Direction.Up:
					angle = 90f;
					break;
				case Direction.Down:
					angle = 270f;
					break;
			}

			return angle;
		}
	}
}
