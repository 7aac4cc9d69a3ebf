/*
 * Wraps a UI element for pointer navigation. The RectTransform supplies geometry, the Canvas
 * supplies the event camera for screen projection, and a separate Identity object decides equality
 * in Matches. IsValid requires all three to be non-null. GetScreenCenter maps the rect's local
 * center to world space and then to screen pixels.
 */
using UnityEngine;

namespace AldaRio.PointerNavigation {
public struct PointerNavigationTarget {
    private readonly RectTransform rectTransform;
    private readonly Object identity;
    private readonly Canvas canvas;

    public RectTransform RectTransform => rectTransform;
    public Object Identity => identity;
    public Canvas Canvas => canvas;
    public bool IsValid => rectTransform != null && identity != null && canvas != null;

    public PointerNavigationTarget(RectTransform rectTransform, Object identity, Canvas canvas) {
        this.rectTransform = rectTransform;
        this.identity = identity;
        this.canvas = canvas;
    }

    public Vector3 GetWorldCenter() {
        return rectTransform.TransformPoint(rectTransform.rect.center);
    }

    public Vector2 GetScreenCenter() {
        var eventCamera = PointerNavigationCanvasUtility.GetEventCamera(canvas);
        var worldPosition = GetWorldCenter();
        return RectTransformUtility.WorldToScreenPoint(eventCamera, worldPosition);
    }

    public bool Matches(PointerNavigationTarget other) {
        return identity == other.identity;
    }
}
}
