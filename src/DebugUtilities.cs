using UnityEngine;

namespace WeldeMex
{
    public static class DebugUtilities
    {
        const float CROSS_HALF_SIZE = 0.1f;

        /// <summary>
        /// Draws a small X at the position, kept for the duration (0 is one frame).
        /// </summary>
        public static void DrawCross(Vector3 position, Color color, float duration = 0f)
        {
            Debug.DrawLine(position + new Vector3(-CROSS_HALF_SIZE, -CROSS_HALF_SIZE), position + new Vector3(CROSS_HALF_SIZE, CROSS_HALF_SIZE), color, duration);
            Debug.DrawLine(position + new Vector3(-CROSS_HALF_SIZE, CROSS_HALF_SIZE), position + new Vector3(CROSS_HALF_SIZE, -CROSS_HALF_SIZE), color, duration);
        }
    }
}
