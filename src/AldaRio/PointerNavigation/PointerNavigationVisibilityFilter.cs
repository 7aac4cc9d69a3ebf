/*
 * Removes navigation targets that cannot actually be pointed at. A target passes IsVisible when it
 * is valid and no enclosing CanvasGroup hides or disables it. It must also have at least three of
 * its four corners, pulled 10% toward the center, on screen and topmost under an EventSystem
 * raycast. The raycast list, corner array and detail builder are reused between calls, and
 * rejectionReason keeps the outcome of the last IsVisible call for LogRemoval.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AldaRio.PointerNavigation {
public class PointerNavigationVisibilityFilter {
    private const int CornerCount = 4;
    private const int RequiredVisibleCorners = 3;
    private const float HiddenCanvasAlpha = 0.001f;
    private const float CornerInsetFraction = 0.1f;

    private readonly EventSystem eventSystem;
    private readonly PointerEventData pointerEventData;
    private readonly List<RaycastResult> raycastResults = new();
    private readonly Vector3[] corners = new Vector3[CornerCount];
    private readonly StringBuilder cornerDetail = new();
    private string rejectionReason = string.Empty;
    private string lastTopHitName = string.Empty;

    public PointerNavigationVisibilityFilter(PointerNavigationVisibilityFilterCreateInfo createInfo) {
        eventSystem = createInfo.EventSystem;
        pointerEventData = new PointerEventData(createInfo.EventSystem);
    }

    public void Filter(List<PointerNavigationTarget> targets) {
        // Walking backward keeps the remaining indices valid after RemoveAt.
        for (var i = targets.Count - 1; i >= 0; i--) {
            if (IsVisible(targets[i])) continue;

            // LogRemoval reads rejectionReason, so it must run right after IsVisible for the same
            // target.
            LogRemoval(targets[i]);
            targets.RemoveAt(i);
        }
    }

    public bool IsVisible(PointerNavigationTarget target) {
        rejectionReason = string.Empty;
        if (!target.IsValid || eventSystem == null) {
            rejectionReason = "invalid target or missing EventSystem";
            return false;
        }
        if (!IsCanvasGroupVisible(target.RectTransform)) {
            rejectionReason = "hidden by a parent CanvasGroup";
            return false;
        }

        var visibleCornerCount = CountVisibleCorners(target);
        // Requiring three of four lets a target stay selectable while one corner is off screen or
        // covered.
        if (visibleCornerCount >= RequiredVisibleCorners) return true;

        // cornerDetail is only filled in debug mode, so the detailed reason is built only then.
        if (PointerNavigationDebug.Enabled) {
            rejectionReason = "only " + visibleCornerCount + "/" + CornerCount +
                " corners visible —" + cornerDetail;
        }
        return false;
    }

    private void LogRemoval(PointerNavigationTarget target) {
        if (!PointerNavigationDebug.Enabled) return;
        var name = target.RectTransform != null ? target.RectTransform.name : "<destroyed>";
        var position = target.RectTransform != null
            ? target.GetScreenCenter().ToString("F1")
            : "?";
        PointerNavigationDebug.Log("[Filter] Removed '" + name + "' at " + position + ": " + rejectionReason);
    }

    private int CountVisibleCorners(PointerNavigationTarget target) {
        var visibleCornerCount = 0;
        var eventCamera = PointerNavigationCanvasUtility.GetEventCamera(target.Canvas);
        cornerDetail.Length = 0;

        target.RectTransform.GetWorldCorners(corners);

        // The average of the four world corners gives the rect's center in world space.
        var worldCenter = (corners[0] + corners[1] + corners[2] + corners[3]) * 0.25f;

        for (var i = 0; i < corners.Length; i++) {
            // Insetting 10% toward the center keeps the sample point off the rect's own border,
            // where a neighbouring element could win the raycast.
            var insetCorner = Vector3.Lerp(corners[i], worldCenter, CornerInsetFraction);
            var screenPosition = RectTransformUtility.WorldToScreenPoint(
                eventCamera,
                insetCorner);
            var entry = new CornerDetailEntry { CornerIndex = i, ScreenPosition = screenPosition };
            // Off-screen points are skipped before raycasting and never count as visible.
            if (!IsInsideScreen(screenPosition)) {
                entry.Reason = "off-screen";
                AppendCornerDetail(entry);
                continue;
            }

            if (IsTopRaycastTarget(target, screenPosition)) {
                visibleCornerCount++;
                continue;
            }

            if (PointerNavigationDebug.Enabled) {
                entry.Reason = "blocked by '" + lastTopHitName + "'";
                AppendCornerDetail(entry);
            }
        }

        return visibleCornerCount;
    }

    private struct CornerDetailEntry {
        public int CornerIndex;
        public Vector2 ScreenPosition;
        public string Reason;
    }

    private void AppendCornerDetail(CornerDetailEntry entry) {
        if (!PointerNavigationDebug.Enabled) return;
        cornerDetail.Append(" corner ").Append(entry.CornerIndex)
            .Append(" at ").Append(entry.ScreenPosition.ToString("F1"))
            .Append(' ').Append(entry.Reason).Append(';');
    }

    private bool IsTopRaycastTarget(PointerNavigationTarget target, Vector2 screenPosition) {
        pointerEventData.position = screenPosition;
        raycastResults.Clear();
        eventSystem.RaycastAll(pointerEventData, raycastResults);

        if (raycastResults.Count == 0) {
            lastTopHitName = "nothing";
            return false;
        }

        // The first result is taken as the topmost hit, since EventSystem.RaycastAll sorts its
        // results before returning.
        var topTransform = raycastResults[0].gameObject.transform;
        var targetTransform = target.RectTransform.transform;
        lastTopHitName = raycastResults[0].gameObject.name;

        // The target counts as on top when the hit is the target itself, a child of it such as a
        // label, or an ancestor of it.
        return topTransform == targetTransform ||
            topTransform.IsChildOf(targetTransform) ||
            targetTransform.IsChildOf(topTransform);
    }

    private bool IsInsideScreen(Vector2 screenPosition) {
        // The bounds include the screen edges and are in pixels with the origin at bottom-left.
        return screenPosition.x >= 0 &&
            screenPosition.x <= Screen.width &&
            screenPosition.y >= 0 &&
            screenPosition.y <= Screen.height;
    }

    /// <summary>
    /// GetComponentsInParent starts at the element itself and walks upward, and the false argument
    /// leaves out inactive objects.
    /// </summary>
    private bool IsCanvasGroupVisible(RectTransform rectTransform) {
        var canvasGroups = rectTransform.GetComponentsInParent<CanvasGroup>(false);
        for (var i = 0; i < canvasGroups.Length; i++) {
            var canvasGroup = canvasGroups[i];
            // A group at alpha 0.001 or below, not interactable, or not blocking raycasts hides
            // the target.
            if (canvasGroup.alpha <= HiddenCanvasAlpha ||
                !canvasGroup.interactable ||
                !canvasGroup.blocksRaycasts) {
                return false;
            }
            // A group with ignoreParentGroups cuts off the groups above it, so they are not
            // checked.
            if (canvasGroup.ignoreParentGroups) break;
        }
        return true;
    }
}
}
