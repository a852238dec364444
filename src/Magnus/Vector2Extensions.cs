using Briralio;
using UnityEngine;

namespace Magnus
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// Whether the point is above the bottom edge of the game camera's view.
        /// </summary>
        public static bool IsAboveCameraBottomView(this Vector2 point)
        {
            return GameCamera.m_Camera.WorldToViewportPoint(point).y > 0f;
        }
    }
}
