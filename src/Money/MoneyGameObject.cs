/*
 * Runs one money note on a UI canvas that the player moves between a drop zone and a wallet.
 * Dragging lifts the note under the canvas root and takes it out of whichever area it overlapped.
 * While dragged it follows the pointer and lights the drop zone whenever it overlaps it. On
 * release it goes to the drop zone first, else to the wallet. Pointer navigation toggles it
 * between the two areas without dragging, but only toward an area that is active on screen.
 * Initialize must run before any drag or interaction, because the handlers use the canvas, zone
 * and wallet it supplies.
 */
using AldaRio.Audio;
using AldaRio.PointerNavigation;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Money
{
    public class MoneyGameObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerNavigationTarget, IPointerNavigationInteractable
    {
        /// <summary>
        /// Scratch buffers that each overlap test fills, so a test allocates no new arrays;
        /// GetWorldCorners writes four corners, and indices 0 and 2 are opposite corners.
        /// </summary>
        private readonly Vector3[] _firstRectCorners = new Vector3[RectCornerCount];
        private readonly Vector3[] _secondRectCorners = new Vector3[RectCornerCount];
        private const int RectCornerCount = 4;
        
        RectTransform _rectTransform;
        RectTransform _zoneRectTransform;
        RectTransform _walletRectTransform;

        Canvas _canvas;

        [SerializeField] MoneyDenomination moneyDenomination;
        public MoneyDenomination MoneyDenomination => moneyDenomination;
        
        MoneyDropZone _dropZone;
        Wallet _wallet;

        /// <summary>
        /// True only while this note has switched the drop zone highlight on, so OnEndDrag switches
        /// it off only in that case.
        /// </summary>
        private bool isHighlighted;

        public RectTransform PointerNavigationRectTransform => _rectTransform;
        public Object PointerNavigationIdentity => this;
        /// <summary>
        /// The RectTransform is cached in Awake, so a note is never a navigation target before
        /// Awake has run or while it is inactive.
        /// </summary>
        public bool IsPointerNavigationTargetEligible =>
            isActiveAndEnabled && _rectTransform != null;

        public void InteractWithPointerNavigation()
        {
            if (!HasPointerNavigationMoveReferences())
            {
                Debug.LogWarning($"{nameof(MoneyGameObject)} is missing references for pointer navigation interaction.");
                return;
            }

            // Each test pairs the source area with the destination's visibility: a note in the
            // drop zone counts only if the wallet is showing, and the reverse. A note overlapping
            // both areas takes the drop-zone branch.
            var isInDropZone = AreRectsOverlapping(_rectTransform, _zoneRectTransform) && IsRectActiveOnScreen(_walletRectTransform);
            var isInWallet = AreRectsOverlapping(_rectTransform, _walletRectTransform) && IsRectActiveOnScreen(_zoneRectTransform);

            if(isInDropZone)
            {
                MoveToWallet();
                return;
            }

            if (isInWallet)
            {
                MoveToDropZoneCenter();
            }
        }
        
        
        /// <summary>
        /// The zone and wallet rects are read from the passed objects once, here, and reused by
        /// every later overlap test.
        /// </summary>
        public void Initialize(Canvas canvas, Transform parent, Wallet wallet, MoneyDropZone moneyDropZone)
        {
            _canvas = canvas;
            transform.SetParent(parent);
            _dropZone = moneyDropZone;
            _wallet = wallet;

            _zoneRectTransform = _dropZone.DropZoneRect;
            _walletRectTransform = _wallet.RectTransform;
        }
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        #region IDragHandler

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The last sibling under the canvas renders after its siblings, so the dragged note
            // draws on top of them.
            transform.SetParent(_canvas.transform);
            transform.SetAsLastSibling();
            // The flag starts cleared on each drag; DropZoneCheckOnDrag sets it again on the first
            // move.
            isHighlighted = false;
            // The two checks are independent, so a note overlapping both areas is removed from
            // both.
            if (AreRectsOverlapping(_rectTransform, _zoneRectTransform))
            {
                _dropZone.RemoveMoney(this);
            }

            if (AreRectsOverlapping(_rectTransform, _walletRectTransform))
            {
                _wallet.RemoveMoney(this);
            }
            
            AudioManager.PlayAudio(AudioTag.PICK);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // The pointer delta is in screen pixels; dividing by scaleFactor converts it to canvas
            // units. For example, a 20 px move at scale 2 shifts the note by 10 units.
            _rectTransform.anchoredPosition += eventData.delta / _canvas.scaleFactor;
            
            DropZoneCheckOnDrag();
        }


        /// <summary>
        /// The highlight is cleared before the note is added anywhere. A note overlapping both areas
        /// goes to the drop zone; one overlapping neither stays under the canvas where it was dropped.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (_dropZone != null && isHighlighted)
            {
                _dropZone.HighlightZone(false);
                isHighlighted = false;
            }

            if (AreRectsOverlapping(_rectTransform, _zoneRectTransform))
            {
                _dropZone.AddMoney(this);
            }
            else if (AreRectsOverlapping(_rectTransform, _walletRectTransform))
            {
                _wallet.AddMoney(this);
            }

            AudioManager.PlayAudio(AudioTag.PICK);
        }

        #endregion

        private bool HasPointerNavigationMoveReferences()
        {
            return _rectTransform != null &&
                   _zoneRectTransform != null &&
                   _walletRectTransform != null &&
                   _dropZone != null &&
                   _wallet != null &&
                   _canvas != null;
        }

        private bool IsRectActiveOnScreen(RectTransform targetRectTransform)
        {
            // A null or inactive target counts as not on screen.
            if (targetRectTransform == null || !targetRectTransform.gameObject.activeInHierarchy)
            {
                return false;
            }

            // GetComponentInParent also checks the target itself, so the nearest enclosing canvas
            // decides visibility.
            var targetCanvas = targetRectTransform.GetComponentInParent<Canvas>();
            return targetCanvas != null && targetCanvas.isActiveAndEnabled && targetCanvas.gameObject.activeInHierarchy;
        }

        private void MoveToWallet()
        {
            // The note is removed before it is added, so it is never held by both areas at once.
            _dropZone.RemoveMoney(this);
            _wallet.AddMoney(this);
            AudioManager.PlayAudio(AudioTag.PICK);
        }

        private void MoveToDropZoneCenter()
        {
            _wallet.RemoveMoney(this);
            // worldPositionStays keeps the note where it appears on screen until the next line
            // moves it.
            transform.SetParent(_canvas.transform, true);
            // rect.center is in the zone's local space; TransformPoint turns it into a world
            // point, so the note lands at the zone's visual center whatever its pivot.
            transform.position = _zoneRectTransform.TransformPoint(_zoneRectTransform.rect.center);
            gameObject.SetActive(true);
            _dropZone.AddMoney(this);
            AudioManager.PlayAudio(AudioTag.PICK);
        }

        /// <summary>
        /// Runs on every drag event and sends a highlight call each time, including repeated false
        /// calls while the note stays outside the zone.
        /// </summary>
        private void DropZoneCheckOnDrag()
        {
            if (_dropZone == null)
            {
                return;
            }

            if (AreRectsOverlapping(_rectTransform, _zoneRectTransform))
            {
                _dropZone.HighlightZone(true);
                isHighlighted = true;
            }
            else
            {
                _dropZone.HighlightZone(false);
                isHighlighted = false;
            }
        }

        /// <summary>
        /// Compares axis-aligned boxes built from two opposite corners; Min and Max keep the boxes
        /// valid when a rect is flipped. The comparisons are strict, so edges that only touch count
        /// as overlap. For example, x 0..10 against x 10..20 gives 10 &lt; 10 as false, which
        /// returns true.
        /// </summary>
        public bool AreRectsOverlapping(RectTransform rect1, RectTransform rect2)
        {
            rect1.GetWorldCorners(_firstRectCorners);
            rect2.GetWorldCorners(_secondRectCorners);

            float rect1Left = Mathf.Min(_firstRectCorners[0].x, _firstRectCorners[2].x);
            float rect1Right = Mathf.Max(_firstRectCorners[0].x, _firstRectCorners[2].x);
            float rect1Bottom = Mathf.Min(_firstRectCorners[0].y, _firstRectCorners[2].y);
            float rect1Top = Mathf.Max(_firstRectCorners[0].y, _firstRectCorners[2].y);

            float rect2Left = Mathf.Min(_secondRectCorners[0].x, _secondRectCorners[2].x);
            float rect2Right = Mathf.Max(_secondRectCorners[0].x, _secondRectCorners[2].x);
            float rect2Bottom = Mathf.Min(_secondRectCorners[0].y, _secondRectCorners[2].y);
            float rect2Top = Mathf.Max(_secondRectCorners[0].y, _secondRectCorners[2].y);

            return !(rect1Right < rect2Left || rect2Right < rect1Left || 
                     rect1Top < rect2Bottom || rect2Top < rect1Bottom);
        }
    }
}
