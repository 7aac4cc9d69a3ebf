/*
 * Returns the camera that Unity UI screen conversions need for a canvas: null for a missing or
 * screen-space-overlay canvas, otherwise its worldCamera.
 */
using UnityEngine;

namespace AldaRio.PointerNavigation
{
    public static class PointerNavigationCanvasUtility
    {
        public static Camera GetEventCamera(Canvas canvas)
        {
            if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                return null;
            }

            return canvas.worldCamera;
        }
    }
}
