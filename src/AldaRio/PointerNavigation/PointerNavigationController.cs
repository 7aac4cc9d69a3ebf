/*
 * Moves an on-screen pointer between UI targets with the arrow keys and activates the targeted
 * element with the interact keys, while K turns the mode on and off. Each move or interaction
 * rescans the scene with the scanner, trims that list in place with the visibility filter and
 * finds the remembered target again in the fresh list. It then either asks the selector for the
 * next target or snaps the pointer to the nearest one. The enabled flag is static, so every
 * instance shares it, and currentTarget only counts while hasCurrentTarget is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace AldaRio.PointerNavigation
{
    public class PointerNavigationController : MonoBehaviour
    {
        /// <summary>
        /// The toggle key is fixed in code, unlike the serialized interact keys, so it cannot be
        /// changed per instance in the Inspector.
        /// </summary>
        private const KeyCode ToggleNavigationKey = KeyCode.K;

        [SerializeField] private KeyCode interactKey = KeyCode.Return;
        [SerializeField] private KeyCode secondaryInteractKey = KeyCode.Space;
        /// <summary>
        /// When false, ClearCurrentTarget leaves the pointer visible at its last position even
        /// though no target is held. DeactivateNavigation hides it either way.
        /// </summary>
        [SerializeField] private bool hidePointerWhenNoTargets = true;
        [SerializeField] private Canvas pointerCanvas;
        [SerializeField] private RectTransform pointerRectTransform;
        [SerializeField] private EventSystem eventSystem;
        [SerializeField] private bool logNavigationDebug;

        /// <summary>
        /// Scan returns the scanner's own list on every call, so the filter and this controller all
        /// work on one reused list.
        /// </summary>
        private readonly PointerNavigationScanner scanner = new PointerNavigationScanner();
        private readonly PointerNavigationSelector selector = new PointerNavigationSelector();
        private PointerNavigationVisibilityFilter visibilityFilter;
        /// <summary>
        /// Only read while hasCurrentTarget is true. After each rescan it is replaced by the
        /// matching fresh entry, so its screen position is current.
        /// </summary>
        private PointerNavigationTarget currentTarget;
        private bool hasCurrentTarget;

        /// <summary>
        /// Static, so the on/off state is shared by all controllers and survives the creation of a
        /// new controller. Start applies this state instead of resetting it.
        /// </summary>
        public static bool IsEnabled { get; private set; }

        private void Awake()
        {
            ResolveMissingReferences();
            // Runs once here. The pointer's graphics, inactive children included, stop taking UI
            // raycasts, so a pointer drawn over a target does not block raycasts aimed at that
            // target.
            DisablePointerRaycasts();

            // EventSystem.current may not exist yet during Awake. ActivateNavigation, Navigate and
            // the refresh paths try to create the filter again later.
            if (CanCreateVisibilityFilter())
            {
                CreateVisibilityFilter();
            }
        }

        private void Start()
        {
            // A controller created while the mode is already on picks a target at once; otherwise
            // the pointer starts hidden.
            if (IsEnabled)
            {
                ActivateNavigation();
            }
            else
            {
                DeactivateNavigation();
            }
        }

        private void Update()
        {
            // The toggle is checked before the enabled gate, so K works in both states.
            if (Input.GetKeyDown(ToggleNavigationKey))
            {
                TryToggleNavigation();
            }

            if (!IsEnabled)
            {
                return;
            }

            // The else-if chain handles at most one action per frame. When several keys go down
            // together, the order is Right, Left, Up, Down, then interact.
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                Navigate(PointerNavigationDirection.Right);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                Navigate(PointerNavigationDirection.Left);
            }
            else if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Navigate(PointerNavigationDirection.Up);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Navigate(PointerNavigationDirection.Down);
            }
            else if (Input.GetKeyDown(interactKey) || Input.GetKeyDown(secondaryInteractKey))
            {
                InteractWithCurrentTarget();
            }
        }

        /// <summary>
        /// The static flag is set before activating, because Navigate returns early while IsEnabled
        /// is false.
        /// </summary>
        private void TryToggleNavigation()
        {
            if (IsEnabled)
            {
                IsEnabled = false;
                DeactivateNavigation();
            }
            else
            {
                IsEnabled = true;
                ActivateNavigation();
            }
        }

        private void ActivateNavigation()
        {
            ResolveMissingReferences();

            if (visibilityFilter == null && CanCreateVisibilityFilter())
                CreateVisibilityFilter();

            if (!HasRequiredReferences())
                return;

            // DeactivateNavigation cleared hasCurrentTarget, so this first Right step reaches the
            // selector with no current target. LogCurrentTarget reports that case as wrap
            // selection.
            Navigate(PointerNavigationDirection.Right);
        }

        /// <summary>
        /// Always hides the pointer, unlike ClearCurrentTarget. The stored currentTarget value
        /// stays but is ignored because the flag is cleared.
        /// </summary>
        private void DeactivateNavigation()
        {
            hasCurrentTarget = false;
            if (pointerRectTransform != null)
            {
                pointerRectTransform.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// One navigation step: rescan, filter, find the current target again, ask the selector for
        /// the next one in the given direction, then move the pointer there. An empty filtered list
        /// or a selector miss clears the target instead.
        /// </summary>
        private void Navigate(PointerNavigationDirection direction)
        {
            if (!IsEnabled)
                return;

            ResolveMissingReferences();

            if (visibilityFilter == null && CanCreateVisibilityFilter())
                CreateVisibilityFilter();

            if (!HasRequiredReferences())
                return;
            
            // Debug output follows the serialized flag on every step. BeginStep opens a buffer,
            // and each return path below closes it with EndStep, so the whole step is written as
            // one log entry.
            PointerNavigationDebug.Enabled = logNavigationDebug;
            PointerNavigationDebug.BeginStep($"[PointerNavigation] Navigate {direction}");
            
            List<PointerNavigationTarget> targets = scanner.Scan();
            PointerNavigationDebug.Log($"[Scan] {targets.Count} targets before visibility filter");
            
            // Filter removes entries from the shared scan list in place and returns nothing.
            visibilityFilter.Filter(targets);
            LogFilteredTargets(targets);
            if (targets.Count == 0)
            {
                ClearCurrentTarget();
                PointerNavigationDebug.EndStep();
                return;
            }

            // Must run after filtering, so a target that is no longer visible is dropped and the
            // selector receives HasCurrentTarget false.
            ResolveCurrentTarget(targets);
            LogCurrentTarget();

            PointerNavigationSelectionRequest selectionRequest = new PointerNavigationSelectionRequest
            {
                Targets = targets,
                CurrentTarget = currentTarget,
                Direction = direction,
                HasCurrentTarget = hasCurrentTarget
            };

            PointerNavigationSelectionResult selectionResult = selector.Select(selectionRequest);

            // A selector miss clears the target, which can hide the pointer even though visible
            // targets exist.
            if (!selectionResult.HasTarget)
            {
                PointerNavigationDebug.Log("[Result] No target selected");
                PointerNavigationDebug.EndStep();
                ClearCurrentTarget();
                return;
            }

            PointerNavigationDebug.Log(
                $"[Result] Selected '{selectionResult.Target.RectTransform.name}' " +
                $"at {selectionResult.Target.GetScreenCenter():F1}"
            );

            PointerNavigationDebug.EndStep();
            
            // EndStep has already flushed the log, so the logged block covers selection only, not
            // the pointer move.
            SetCurrentTarget(selectionResult.Target);
        }
/// <summary>
/// Writes nothing unless debug output is on. The count it logs is the list size after filtering.
/// </summary>
private void LogFilteredTargets(List<PointerNavigationTarget> targets)
{
    if (!PointerNavigationDebug.Enabled) return;
    PointerNavigationDebug.Log($"[Filter] {targets.Count} targets remain after visibility filter:");
    for (int i = 0; i < targets.Count; i++)
        PointerNavigationDebug.Log($"    '{targets[i].RectTransform.name}' at {targets[i].GetScreenCenter():F1}");
}

private void LogCurrentTarget()
{
    if (!PointerNavigationDebug.Enabled) return;
    if (!hasCurrentTarget)
    {
        PointerNavigationDebug.Log("[Current] None — wrap selection will be used");
        return;
    }

    PointerNavigationDebug.Log(
        $"[Current] '{currentTarget.RectTransform.name}' at {currentTarget.GetScreenCenter():F1}"
    );
}

        /// <summary>
        /// Fills only what is missing: the canvas from the pointer's parents and the event system
        /// from EventSystem.current. References set in the Inspector are kept.
        /// </summary>
        private void ResolveMissingReferences()
        {
            if (pointerCanvas == null && pointerRectTransform != null)
            {
                pointerCanvas = pointerRectTransform.GetComponentInParent<Canvas>();
            }

            if (eventSystem == null)
            {
                eventSystem = EventSystem.current;
            }
        }

        private void CreateVisibilityFilter()
        {
            PointerNavigationVisibilityFilterCreateInfo createInfo = new PointerNavigationVisibilityFilterCreateInfo
            {
                EventSystem = eventSystem
            };

            visibilityFilter = new PointerNavigationVisibilityFilter(createInfo);
        }

        /// <summary>
        /// The filter needs only the event system, so it can be created before the pointer
        /// references are found.
        /// </summary>
        private bool CanCreateVisibilityFilter()
        {
            return eventSystem != null;
        }

        /// <summary>
        /// Logs a warning on every failing call, so a missing reference produces a warning on each
        /// key press.
        /// </summary>
        private bool HasRequiredReferences()
        {
            if (pointerCanvas == null || pointerRectTransform == null || eventSystem == null || visibilityFilter == null)
            {
                Debug.LogWarning("PointerNavigationController is missing required runtime references.");
                return false;
            }

            return true;
        }

        private void DisablePointerRaycasts()
        {
            if (pointerRectTransform == null)
            {
                return;
            }

            Graphic[] graphics = pointerRectTransform.GetComponentsInChildren<Graphic>(true);

            for (int i = 0; i < graphics.Length; i++)
            {
                graphics[i].raycastTarget = false;
            }
        }

        /// <summary>
        /// Swaps the remembered target for the equal entry in the fresh list, using Matches, so its
        /// position is current. If nothing matches, the target was removed or filtered out, and
        /// hasCurrentTarget becomes false.
        /// </summary>
        private void ResolveCurrentTarget(List<PointerNavigationTarget> targets)
        {
            if (!hasCurrentTarget)
            {
                return;
            }

            for (int i = 0; i < targets.Count; i++)
            {
                if (!targets[i].Matches(currentTarget))
                {
                    continue;
                }

                currentTarget = targets[i];
                return;
            }

            hasCurrentTarget = false;
        }

        /// <summary>
        /// Checks the target again first, so a target that vanished or became hidden since the last
        /// move is not invoked.
        /// </summary>
        private void InteractWithCurrentTarget()
        {
            if (!IsEnabled)
                return;

            if (!RefreshCurrentTarget())
            {
                return;
            }

            // Button clicks go straight through onClick, with no pointer events. The click may
            // change the UI, so the pointer then snaps to the nearest remaining target.
            if (currentTarget.Identity is Button button)
            {
                button.onClick.Invoke();
                UpdatePointerToClosestNavigationTarget();
                return;
            }

            // An identity that is not a Button but implements the interface handles the
            // interaction itself. The pointer is then moved to the nearest target in the same way.
            if (currentTarget.Identity is IPointerNavigationInteractable interactable)
            {
                interactable.InteractWithPointerNavigation();
                UpdatePointerToClosestNavigationTarget();
                return;
            }

            // Any other identity, including Selectables other than Button that lack the interface,
            // only logs its name, and the pointer stays where it is.
            Debug.Log($"Pointer navigation interacted with custom target: {currentTarget.Identity.name}");
        }
        
        /// <summary>
        /// Picks the target whose screen center lies nearest the pointer's screen center, and the
        /// strict &lt; keeps the earliest entry on ties. Example: a pointer at (100,100) and
        /// targets at (130,140) and (100,160) give squared distances 2500 and 3600, so the first
        /// target wins.
        /// </summary>
        private void UpdatePointerToClosestNavigationTarget()
        {
            ResolveMissingReferences();

            if (visibilityFilter == null && CanCreateVisibilityFilter())
            {
                CreateVisibilityFilter();
            }

            if (!HasRequiredReferences())
            {
                return;
            }

            List<PointerNavigationTarget> targets = scanner.Scan();
            visibilityFilter.Filter(targets);

            if (targets.Count == 0)
            {
                ClearCurrentTarget();
                return;
            }

            Vector2 pointerScreenCenter = GetPointerScreenCenter();

            PointerNavigationTarget closestTarget = targets[0];
            float closestSquaredDistance = GetSquaredDistance(pointerScreenCenter, closestTarget.GetScreenCenter());

            for (int i = 1; i < targets.Count; i++)
            {
                PointerNavigationTarget target = targets[i];
                float squaredDistance = GetSquaredDistance(pointerScreenCenter, target.GetScreenCenter());

                if (squaredDistance < closestSquaredDistance)
                {
                    closestTarget = target;
                    closestSquaredDistance = squaredDistance;
                }
            }

            SetCurrentTarget(closestTarget);
        }

        /// <summary>
        /// Takes the center of the pointer's rect in local space, moves it to world space and
        /// projects it to the screen with the canvas camera, which is null for overlay canvases.
        /// </summary>
        private Vector2 GetPointerScreenCenter()
        {
            Camera eventCamera = PointerNavigationCanvasUtility.GetEventCamera(pointerCanvas);
            Vector3 pointerWorldCenter = pointerRectTransform.TransformPoint(pointerRectTransform.rect.center);

            return RectTransformUtility.WorldToScreenPoint(eventCamera, pointerWorldCenter);
        }

        /// <summary>
        /// Squared distance keeps the same order as real distance without taking a square root.
        /// </summary>
        private float GetSquaredDistance(Vector2 firstPosition, Vector2 secondPosition)
        {
            return (firstPosition - secondPosition).sqrMagnitude;
        }

        /// <summary>
        /// Returns whether the remembered target still exists after a fresh scan and filter. It
        /// does not move the pointer.
        /// </summary>
        private bool RefreshCurrentTarget()
        {
            ResolveMissingReferences();

            if (visibilityFilter == null && CanCreateVisibilityFilter())
            {
                CreateVisibilityFilter();
            }

            if (!HasRequiredReferences() || !hasCurrentTarget)
            {
                return false;
            }

            List<PointerNavigationTarget> targets = scanner.Scan();
            visibilityFilter.Filter(targets);
            ResolveCurrentTarget(targets);

            return hasCurrentTarget;
        }

        /// <summary>
        /// Callers reach this only after HasRequiredReferences has passed, so pointerRectTransform
        /// is not null here.
        /// </summary>
        private void SetCurrentTarget(PointerNavigationTarget target)
        {
            currentTarget = target;
            hasCurrentTarget = true;
            // Shows the pointer again in case ClearCurrentTarget or DeactivateNavigation hid it.
            pointerRectTransform.gameObject.SetActive(true);

            MovePointerToTarget(target);
        }

        private void MovePointerToTarget(PointerNavigationTarget target)
        {
            // Without a RectTransform parent, the pointer is placed in world space directly.
            // Otherwise the target's screen center is converted into the parent's local space and
            // written as anchoredPosition.
            RectTransform pointerParentRectTransform = pointerRectTransform.parent as RectTransform;

            if (pointerParentRectTransform == null)
            {
                pointerRectTransform.position = target.GetWorldCenter();
                return;
            }

            Vector2 screenPoint = target.GetScreenCenter();
            // The camera comes from the pointer's canvas, because the point is converted into the
            // pointer's parent rect.
            Camera eventCamera = PointerNavigationCanvasUtility.GetEventCamera(pointerCanvas);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
                pointerParentRectTransform,
                screenPoint,
                eventCamera,
                out Vector2 localPoint
            );

            pointerRectTransform.anchoredPosition = localPoint;
        }

        private void ClearCurrentTarget()
        {
            hasCurrentTarget = false;

            if (hidePointerWhenNoTargets && pointerRectTransform != null)
            {
                pointerRectTransform.gameObject.SetActive(false);
            }
        }
    }
}
