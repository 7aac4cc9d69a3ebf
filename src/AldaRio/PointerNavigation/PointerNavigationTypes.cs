using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AldaRio.PointerNavigation
{
    public enum PointerNavigationDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// A control that is not a Selectable but can still be reached by the pointer.
    /// </summary>
    public interface IPointerNavigationTarget
    {
        RectTransform PointerNavigationRectTransform { get; }
        Object PointerNavigationIdentity { get; }
        bool IsPointerNavigationTargetEligible { get; }
    }

    /// <summary>
    /// A target that does something of its own when the interact key is pressed on it.
    /// </summary>
    public interface IPointerNavigationInteractable
    {
        void InteractWithPointerNavigation();
    }

    public struct PointerNavigationSelectionRequest
    {
        public List<PointerNavigationTarget> Targets;
        public PointerNavigationTarget CurrentTarget;
        public PointerNavigationDirection Direction;
        public bool HasCurrentTarget;
    }

    public struct PointerNavigationSelectionResult
    {
        public PointerNavigationTarget Target;
        public bool HasTarget;
    }

    public struct PointerNavigationVisibilityFilterCreateInfo
    {
        public EventSystem EventSystem;
    }
}
