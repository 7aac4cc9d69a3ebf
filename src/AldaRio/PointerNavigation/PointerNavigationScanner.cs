/*
 * Collects every navigable UI element in the loaded scenes into one reused list. Enabled,
 * interactable Selectables come first, then MonoBehaviours that implement IPointerNavigationTarget
 * and report themselves eligible. An element only counts when it has a RectTransform under an
 * active, enabled Canvas. A custom target whose identity is already in the list, such as a
 * Selectable collected earlier, is not added twice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AldaRio.PointerNavigation
{
    public class PointerNavigationScanner
    {
        /// <summary>
        /// Owned by the scanner and returned from Scan, so each call clears and refills the same
        /// list that the previous caller received.
        /// </summary>
        private readonly List<PointerNavigationTarget> targets = new List<PointerNavigationTarget>();

        public List<PointerNavigationTarget> Scan()
        {
            targets.Clear();

            AddSelectableTargets();
            AddCustomTargets();

            return targets;
        }

        private void AddSelectableTargets()
        {
            // Inactive objects are excluded and no sort is applied, so the order of the list is
            // not fixed.
            Selectable[] selectables = Object.FindObjectsByType<Selectable>(
                FindObjectsInactive.Exclude,
                FindObjectsSortMode.None
            );

            for (int i = 0; i < selectables.Length; i++)
            {
                Selectable selectable = selectables[i];
                RectTransform rectTransform = selectable.transform as RectTransform;
                // The canvas lookup runs before the eligibility check. GetActiveCanvas returns
                // null for a Selectable that sits on a plain Transform.
                Canvas canvas = GetActiveCanvas(rectTransform);

                if (!IsSelectableEligible(selectable) || rectTransform == null || canvas == null)
                {
                    continue;
                }

                PointerNavigationTarget target = new PointerNavigationTarget(rectTransform, selectable, canvas);
                targets.Add(target);
            }
        }

        private void AddCustomTargets()
        {
            MonoBehaviour[] behaviours = Object.FindObjectsByType<MonoBehaviour>(
                FindObjectsInactive.Exclude,
                FindObjectsSortMode.None
            );

            for (int i = 0; i < behaviours.Length; i++)
            {
                IPointerNavigationTarget customTarget = behaviours[i] as IPointerNavigationTarget;

                if (customTarget == null || !customTarget.IsPointerNavigationTargetEligible)
                {
                    continue;
                }

                RectTransform rectTransform = customTarget.PointerNavigationRectTransform;
                Object identity = customTarget.PointerNavigationIdentity;
                Canvas canvas = GetActiveCanvas(rectTransform);

                if (rectTransform == null || identity == null || canvas == null)
                {
                    continue;
                }

                // Compares against everything collected so far, Selectables included, so the first
                // entry for an identity wins.
                if (ContainsIdentity(identity))
                {
                    continue;
                }

                PointerNavigationTarget target = new PointerNavigationTarget(rectTransform, identity, canvas);
                targets.Add(target);
            }
        }

        private bool IsSelectableEligible(Selectable selectable)
        {
            return selectable != null
                && selectable.isActiveAndEnabled
                && selectable.interactable
                && selectable.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Returns the nearest parent Canvas only when it is active and enabled. Otherwise it
        /// returns null, and the caller skips the element.
        /// </summary>
        private Canvas GetActiveCanvas(RectTransform rectTransform)
        {
            if (rectTransform == null)
            {
                return null;
            }

            Canvas canvas = rectTransform.GetComponentInParent<Canvas>();

            if (canvas == null || !canvas.isActiveAndEnabled || !canvas.gameObject.activeInHierarchy)
            {
                return null;
            }

            return canvas;
        }

        private bool ContainsIdentity(Object identity)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].Identity == identity)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
