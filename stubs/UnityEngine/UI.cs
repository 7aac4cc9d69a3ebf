// Stand-in for Unity's UI packages: UnityEngine.UI (Graphic, Image, Text, Selectable, Button),
// UnityEngine.Events (UnityEvent), UnityEngine.EventSystems (EventSystem with its UI raycast,
// pointer data, drag and click handlers) and TextMeshPro's TMP_Text. No drawing is done.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        /// <summary>Listeners added or removed during the call take effect from the next one.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position;
        public Vector2 delta;
        /// <summary>
        /// The event system argument is ignored, whereas Unity keeps it on the event data.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>
        /// Active raycast-target Graphics whose rect holds the point, under an active Canvas and not
        /// under a CanvasGroup that blocks no raycasts; topmost first (higher canvas sorting order,
        /// then later in the hierarchy).
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            var corners = new Vector3[4];
            var hits = new List<(int order, int index, GameObject go)>();
            int index = 0;
            foreach (GameObject go in Engine.AllObjects())
            {
                index++;
                if (!go.activeInHierarchy) continue;
                foreach (UI.Graphic graphic in go.components.OfType<UI.Graphic>())
                {
                    Canvas canvas = graphic.GetComponentInParent<Canvas>();
                    if (!graphic.isActiveAndEnabled || !graphic.raycastTarget || canvas == null || !canvas.isActiveAndEnabled || !BlocksRaycasts(graphic)) continue;
                    ((RectTransform)graphic.transform).GetWorldCorners(corners);
                    Vector2 min = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[0]);
                    Vector2 max = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, corners[2]);
                    Vector2 p = eventData.position;
                    if (p.x >= Mathf.Min(min.x, max.x) && p.x <= Mathf.Max(min.x, max.x) && p.y >= Mathf.Min(min.y, max.y) && p.y <= Mathf.Max(min.y, max.y))
                        hits.Add((canvas.sortingOrder, index, go));
                }
            }
            // Hits are appended to whatever the list already holds, whereas Unity clears it first.
            // Any Graphic under an active Canvas can be hit, whereas Unity only hits canvases that
            // carry a raycaster component.
            raycastResults.AddRange(hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index).Select(h => new RaycastResult { gameObject = h.go }));
        }

        static bool BlocksRaycasts(Component c)
        {
            foreach (CanvasGroup group in c.GetComponentsInParent<CanvasGroup>())
            {
                if (!group.enabled) continue;
                if (!group.blocksRaycasts) return false;
                if (group.ignoreParentGroups) break;
            }
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new();

        /// <summary>A click reaches the listeners only while the button is active and interactable.</summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // Neither the pointer button nor a parent CanvasGroup's interactable flag is checked.
            // Unity clicks only on the left button and only when the parent groups allow
            // interaction.
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
