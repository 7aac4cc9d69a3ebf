/*
 * Picks the next UI target for a directional pointer move. Select handles empty and single-target
 * lists first. It then tries SelectDirectionalTarget, which scores candidates lying strictly in
 * the requested direction from the current target, and falls back to SelectWrappedTarget, which
 * jumps to the row or column at the opposite screen edge. Both passes compare small score structs
 * field by field and settle ties on the Unity instance ID, so the result does not depend on list
 * order. All positions are screen pixels obtained through each target's canvas event camera.
 */
using UnityEngine;

namespace AldaRio.PointerNavigation {
public class PointerNavigationSelector {
    private const float MinimumDirectionalDistance = 0.01f;
    private const float EdgeComparisonTolerance = 0.5f;
    private const int CornerCount = 4;
    /// <summary>
    /// Reused by GetPerpendicularSpan to receive four world corners without allocating an array per
    /// call.
    /// </summary>
    private readonly Vector3[] cornerBuffer = new Vector3[CornerCount];

    public PointerNavigationSelectionResult Select(PointerNavigationSelectionRequest request) {
        var result = new PointerNavigationSelectionResult();
        if (request.Targets == null || request.Targets.Count == 0) return result;

        // With one target there is nothing to compare, so it is returned even when it is the
        // current target.
        if (request.Targets.Count == 1) {
            result.Target = request.Targets[0];
            result.HasTarget = true;
            return result;
        }

        // Without a current target there is no origin to measure from, so selection starts from
        // the far edge.
        if (!request.HasCurrentTarget) {
            return SelectWrappedTarget(request);
        }

        result = SelectDirectionalTarget(request);
        if (result.HasTarget) return result;

        return SelectWrappedTarget(request);
    }

    private PointerNavigationSelectionResult SelectDirectionalTarget(
        PointerNavigationSelectionRequest request) {
        var result = new PointerNavigationSelectionResult();
        var currentCenter = request.CurrentTarget.GetScreenCenter();
        // The current target's extent across the move axis, compared below with each candidate's
        // extent.
        var currentSpan = GetPerpendicularSpan(request.CurrentTarget, request.Direction);

        // Starting every field at its maximum lets the first in-direction candidate win its first
        // comparison.
        var bestScore = new DirectionalScore {
            DirectionRatio = float.MaxValue,
            DirectionalDistance = float.MaxValue,
            PerpendicularDistance = float.MaxValue,
            Identity = int.MaxValue
        };

        for (var i = 0; i < request.Targets.Count; i++) {
            var target = request.Targets[i];
            // Matches compares Identity, so the current target is skipped here.
            if (target.Matches(request.CurrentTarget)) continue;

            var targetCenter = target.GetScreenCenter();
            var delta = targetCenter - currentCenter;
            
            if (!IsInDirection(delta, request.Direction)) {
                if (PointerNavigationDebug.Enabled)
                    PointerNavigationDebug.Log(
                        "[Directional] '" + target.RectTransform.name + "' at " + targetCenter.ToString("F1") +
                        " rejected: not in direction " + request.Direction +
                        " (delta " + delta.ToString("F1") + ")");
                continue;
            }

            var candidateSpan = GetPerpendicularSpan(target, request.Direction);
            // DirectionRatio is the perpendicular gap between the two spans divided by the
            // distance along the move axis, and overlapping spans give 0. Example moving Right:
            // the current target spans y 100 to 200 and a candidate spans y 250 to 300 at dx 100,
            // giving 50 / 100 = 0.5. An overlapping candidate at dx 400 has ratio 0 and still
            // wins. IsInDirection has already ensured the divisor exceeds 0.01, so it is never
            // zero.
            var score = new DirectionalScore {
                DirectionalDistance = GetDirectionalDistance(delta, request.Direction),
                PerpendicularDistance = GetPerpendicularDistance(delta, request.Direction),
                DirectionRatio = GetSpanGap(candidateSpan, currentSpan) /
                GetDirectionalDistance(delta, request.Direction),
                Identity = target.Identity.GetInstanceID()
            };

            if (PointerNavigationDebug.Enabled)
                PointerNavigationDebug.Log(
                    "[Directional] '" + target.RectTransform.name + "' at " + targetCenter.ToString("F1") +
                    " ratio=" + score.DirectionRatio.ToString("F3") +
                    " directional=" + score.DirectionalDistance.ToString("F1") +
                    " perpendicular=" + score.PerpendicularDistance.ToString("F1"));

            // Comparison is lexicographic: ratio first, then distance along the axis, then offset
            // across it, then instance ID.
            if (IsBetterDirectionalCandidate(score, bestScore)) {
                result.Target = target;
                result.HasTarget = true;
                bestScore = score;
            }
        }

        if (PointerNavigationDebug.Enabled && !result.HasTarget)
            PointerNavigationDebug.Log(
                "[Directional] No candidate in direction " + request.Direction + ", falling back to wrap");

        return result;
    }

    private PointerNavigationSelectionResult SelectWrappedTarget(
        PointerNavigationSelectionRequest request) {
        var result = new PointerNavigationSelectionResult();
        // First pass: find the extreme coordinate on the side opposite the move, such as the
        // smallest x for Right or the largest y for Down.
        var edgeValue = GetInitialEdgeValue(request.Direction);

        for (var i = 0; i < request.Targets.Count; i++) {
            var target = request.Targets[i];
            if (request.HasCurrentTarget && target.Matches(request.CurrentTarget)) continue;

            var candidateEdgeValue = GetEdgeValue(target.GetScreenCenter(), request.Direction);
            var comparison = new EdgeValueComparison {
                CandidateEdgeValue = candidateEdgeValue,
                EdgeValue = edgeValue,
                Direction = request.Direction
            };
            if (IsBetterEdgeValue(comparison))
                edgeValue = candidateEdgeValue;
        }

        if (PointerNavigationDebug.Enabled)
            PointerNavigationDebug.Log(
                "[Wrap] Edge value " + edgeValue.ToString("F1") +
                " (tolerance " + EdgeComparisonTolerance + ")");

        var bestScore = new WrappedScore {
            AlignmentDistance = float.MaxValue,
            SecondaryDistance = float.MaxValue,
            Identity = int.MaxValue
        };

        // Without a current target, the screen center is the reference point for alignment.
        var currentCenter = GetCurrentCenter(request);

        for (var i = 0; i < request.Targets.Count; i++) {
            var target = request.Targets[i];
            if (request.HasCurrentTarget && target.Matches(request.CurrentTarget)) continue;

            var candidateCenter = target.GetScreenCenter();
            var candidateEdgeValue = GetEdgeValue(candidateCenter, request.Direction);
            // The second pass keeps only targets within 0.5 px of that edge. Example moving Right
            // with centers at x 40, 40.3 and 300: the edge is 40, the target at 300 is rejected,
            // and the other two compete on alignment.
            if (Mathf.Abs(candidateEdgeValue - edgeValue) > EdgeComparisonTolerance) {
                if (PointerNavigationDebug.Enabled)
                    PointerNavigationDebug.Log(
                        "[Wrap] '" + target.RectTransform.name + "' at " + candidateCenter.ToString("F1") +
                        " rejected: edge value " + candidateEdgeValue.ToString("F1") + " outside tolerance");
                continue;
            }

            var wrappedScore = new WrappedScore();
            var wrappedRequest = new WrappedAlignmentRequest {
                CandidateCenter = candidateCenter,
                CurrentCenter = currentCenter,
                Direction = request.Direction
            };
            wrappedScore.AlignmentDistance = GetWrappedAlignmentDistance(wrappedRequest);
            wrappedScore.SecondaryDistance = GetWrappedSecondaryDistance(candidateCenter, request.Direction);
            wrappedScore.Identity = target.Identity.GetInstanceID();

            if (PointerNavigationDebug.Enabled)
                PointerNavigationDebug.Log(
                    "[Wrap] '" + target.RectTransform.name + "' at " + candidateCenter.ToString("F1") +
                    " alignment=" + wrappedScore.AlignmentDistance.ToString("F1") +
                    " secondary=" + wrappedScore.SecondaryDistance.ToString("F1"));

            // Candidates are ranked by distance across the move axis from the reference center,
            // then by the raw secondary coordinate, then by instance ID.
            if (IsBetterWrappedCandidate(wrappedScore, bestScore)) {
                result.Target = target;
                result.HasTarget = true;
                bestScore = wrappedScore;
            }
        }

        return result;
    }

    /// <summary>
    /// Screen space has y increasing upward, so Up means a positive delta.y. The default branch
    /// covers Down and any other value. Offsets of 0.01 px or less do not count as being in the
    /// direction.
    /// </summary>
    private bool IsInDirection(Vector2 delta, PointerNavigationDirection direction) {
        switch (direction) {
            case PointerNavigationDirection.Right: return delta.x > MinimumDirectionalDistance;
            case PointerNavigationDirection.Left: return delta.x < -MinimumDirectionalDistance;
            case PointerNavigationDirection.Up: return delta.y > MinimumDirectionalDistance;
            default: return delta.y < -MinimumDirectionalDistance;
        }
    }

    private float GetDirectionalDistance(Vector2 delta, PointerNavigationDirection direction) {
        if (direction == PointerNavigationDirection.Right || direction == PointerNavigationDirection.Left)
            return Mathf.Abs(delta.x);
        return Mathf.Abs(delta.y);
    }

    /// <summary>
    /// Projects the rect's four world corners to screen points and keeps the minimum and maximum on
    /// the axis perpendicular to the move. That is the y range for Left or Right and the x range
    /// for Up or Down.
    /// </summary>
    private PerpendicularSpan GetPerpendicularSpan(
        PointerNavigationTarget target,
        PointerNavigationDirection direction) {
        var eventCamera = PointerNavigationCanvasUtility.GetEventCamera(target.Canvas);
        target.RectTransform.GetWorldCorners(cornerBuffer);

        var span = new PerpendicularSpan {
            Minimum = float.MaxValue,
            Maximum = float.MinValue
        };

        for (var i = 0; i < cornerBuffer.Length; i++) {
            var screenPoint = RectTransformUtility.WorldToScreenPoint(
                eventCamera,
                cornerBuffer[i]);
            var perpendicularValue = GetEdgeValue(screenPoint, RotateDirection(direction));
            if (perpendicularValue < span.Minimum) span.Minimum = perpendicularValue;
            if (perpendicularValue > span.Maximum) span.Maximum = perpendicularValue;
        }

        return span;
    }

    /// <summary>
    /// Returns a direction on the other axis so that GetEdgeValue reads the perpendicular
    /// coordinate; only the axis matters here, not the sign.
    /// </summary>
    private PointerNavigationDirection RotateDirection(PointerNavigationDirection direction) {
        if (direction == PointerNavigationDirection.Up ||
            direction == PointerNavigationDirection.Down) {
            return PointerNavigationDirection.Right;
        }
        return PointerNavigationDirection.Up;
    }

    /// <summary>
    /// Returns the distance between two 1D ranges, or 0 when they overlap or touch. Example: 100 to
    /// 200 and 250 to 300 give 50.
    /// </summary>
    private float GetSpanGap(
        PerpendicularSpan first,
        PerpendicularSpan second) {
        if (first.Minimum > second.Maximum) return first.Minimum - second.Maximum;
        if (second.Minimum > first.Maximum) return second.Minimum - first.Maximum;
        return 0;
    }

    /// <summary>
    /// Offset across the move axis: |y| for Left or Right and |x| for Up or Down. It only breaks
    /// ties after ratio and directional distance.
    /// </summary>
    private float GetPerpendicularDistance(Vector2 delta, PointerNavigationDirection direction) {
        if (direction == PointerNavigationDirection.Right || direction == PointerNavigationDirection.Left)
            return Mathf.Abs(delta.y);
        return Mathf.Abs(delta.x);
    }

    private bool IsBetterDirectionalCandidate(DirectionalScore score, DirectionalScore bestScore) {
        if (score.DirectionRatio < bestScore.DirectionRatio) return true;
        if (score.DirectionRatio > bestScore.DirectionRatio) return false;
        if (score.DirectionalDistance < bestScore.DirectionalDistance) return true;
        if (score.DirectionalDistance > bestScore.DirectionalDistance) return false;
        if (score.PerpendicularDistance < bestScore.PerpendicularDistance) return true;
        if (score.PerpendicularDistance > bestScore.PerpendicularDistance) return false;
        return score.Identity < bestScore.Identity;
    }

    /// <summary>
    /// For Right and Up the edge search looks for the smallest value, so it starts at
    /// float.MaxValue. Left and Down start at float.MinValue and look for the largest.
    /// </summary>
    private float GetInitialEdgeValue(PointerNavigationDirection direction) {
        if (direction == PointerNavigationDirection.Right ||
            direction == PointerNavigationDirection.Up) {
            return float.MaxValue;
        }
        return float.MinValue;
    }

    /// <summary>
    /// The coordinate along the move axis: x for Left or Right, y for Up or Down.
    /// </summary>
    private float GetEdgeValue(Vector2 center, PointerNavigationDirection direction) {
        if (direction == PointerNavigationDirection.Right || direction == PointerNavigationDirection.Left)
            return center.x;
        return center.y;
    }

    private bool IsBetterEdgeValue(EdgeValueComparison comparison) {
        if (comparison.Direction == PointerNavigationDirection.Right ||
            comparison.Direction == PointerNavigationDirection.Up) {
            return comparison.CandidateEdgeValue < comparison.EdgeValue;
        }
        return comparison.CandidateEdgeValue > comparison.EdgeValue;
    }

    private Vector2 GetCurrentCenter(PointerNavigationSelectionRequest request) {
        if (request.HasCurrentTarget) return request.CurrentTarget.GetScreenCenter();
        return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }

    /// <summary>
    /// Uses the same axis choice as GetPerpendicularDistance, measured from the reference center.
    /// </summary>
    private float GetWrappedAlignmentDistance(WrappedAlignmentRequest request) {
        if (request.Direction == PointerNavigationDirection.Right ||
            request.Direction == PointerNavigationDirection.Left) {
            return Mathf.Abs(request.CandidateCenter.y - request.CurrentCenter.y);
        }
        return Mathf.Abs(request.CandidateCenter.x - request.CurrentCenter.x);
    }

    /// <summary>
    /// Returns the raw coordinate, not a distance. Among equally aligned targets, the one with the
    /// smaller y (Left or Right) or smaller x (Up or Down) wins.
    /// </summary>
    private float GetWrappedSecondaryDistance(Vector2 candidateCenter, PointerNavigationDirection direction) {
        if (direction == PointerNavigationDirection.Right || direction == PointerNavigationDirection.Left)
            return candidateCenter.y;
        return candidateCenter.x;
    }

    private bool IsBetterWrappedCandidate(WrappedScore score, WrappedScore bestScore) {
        if (score.AlignmentDistance < bestScore.AlignmentDistance) return true;
        if (score.AlignmentDistance > bestScore.AlignmentDistance) return false;
        if (score.SecondaryDistance < bestScore.SecondaryDistance) return true;
        if (score.SecondaryDistance > bestScore.SecondaryDistance) return false;
        return score.Identity < bestScore.Identity;
    }

    /// <summary>
    /// IsBetterDirectionalCandidate compares these fields in declaration order, and a smaller value
    /// is better for each.
    /// </summary>
    private struct DirectionalScore {
        public float DirectionRatio;
        public float DirectionalDistance;
        public float PerpendicularDistance;
        public int Identity;
    }

    private struct WrappedAlignmentRequest {
        public Vector2 CandidateCenter;
        public Vector2 CurrentCenter;
        public PointerNavigationDirection Direction;
    }

    private struct PerpendicularSpan {
        public float Minimum;
        public float Maximum;
    }

    private struct EdgeValueComparison {
        public float CandidateEdgeValue;
        public float EdgeValue;
        public PointerNavigationDirection Direction;
    }

    /// <summary>
    /// IsBetterWrappedCandidate compares these fields in declaration order, and the smaller value
    /// wins.
    /// </summary>
    private struct WrappedScore {
        public float AlignmentDistance;
        public float SecondaryDistance;
        public int Identity;
    }
}
}
