/*
 * Shows popups in two independent slots, one large and one small, each backed by a single reusable
 * PopupContainer, plus an optional dimming image behind them. Callers build a PopupCreateInfo
 * (often with one of the predefined factory methods) and pass it to ShowPopup. If that slot's
 * container is already in use, the info waits in a FIFO queue for that slot. Closing runs a
 * DOTween animation whose completion callback hides the container and then shows the next queued
 * popup or frees the slot. So a slot stays busy from the moment a popup appears until its queue
 * has drained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Peldenor.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// The single container for large popups; it is reconfigured for each popup, which is why
        /// large popups are shown one at a time.
        /// </summary>
        [SerializeField] private PopupContainer largePopup;
        /// <summary>
        /// The single container for small popups, which slide in from the side and are queued apart
        /// from large ones.
        /// </summary>
        [SerializeField] private PopupContainer smallPopup;
        /// <summary>
        /// Full-screen dimming image, faded in only for popups with BlockBackground set.
        /// </summary>
        [SerializeField] private Image fadeImage;
        [SerializeField] private Sprite congratulationsSprite;
        
        /// <summary>
        /// Target alpha of the dimming image when a blocking popup is open, so the background stays
        /// partly visible.
        /// </summary>
        private const float ALPHA_FADE = 0.6f;
        /// <summary>
        /// Duration in seconds shared by every show, hide and fade tween here.
        /// </summary>
        private const float TWEEN_DURATION = 1f;
        /// <summary>
        /// Anchored X offset the small container slides out to when hidden; it slides back to 0
        /// when shown.
        /// </summary>
        private const float SIDE_MOVEMENT = 600f;

        /// <summary>
        /// Cached scene instance, set in Awake or found lazily on first access.
        /// </summary>
        private static PopupManager instance = null;
        /// <summary>
        /// All static entry points go through this, so a PopupManager must exist in the loaded
        /// scene before any of them run.
        /// </summary>
        public static PopupManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<PopupManager>();
                }
                
                return instance;
            }
        }

        // Queue for pending popups when one is already being shown
        private Queue<PopupCreateInfo> largePopupQueue = new Queue<PopupCreateInfo>();
        /// <summary>
        /// Waiting small popups, served in the order they were requested.
        /// </summary>
        private Queue<PopupCreateInfo> smallPopupQueue = new Queue<PopupCreateInfo>();
        /// <summary>
        /// True from the moment a large popup is shown until its close finishes with nothing left
        /// in largePopupQueue; it decides whether new requests are queued or shown.
        /// </summary>
        private bool largePopupBusy = false;
        private bool smallPopupBusy = false;

        /// <summary>
        /// Assigns the instance eagerly so later lookups skip the scene search, and hides both
        /// containers and the dim image so nothing shows until a popup is requested.
        /// </summary>
        private void Awake()
        {
            instance = this;
            largePopup.gameObject.SetActive(false);
            smallPopup.gameObject.SetActive(false);
            fadeImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Example: requesting large A and then large B while A is open shows A and queues B. When
        /// A's close tween completes, B is dequeued and shown and the slot stays busy. After B
        /// closes with an empty queue, the slot is freed.
        /// </summary>
        public static void ShowPopup(PopupCreateInfo popup)
        {
            Instance.QueuePopup(popup);
        }

        /// <summary>
        /// Sets the busy flag before showing, so a request made during the show is queued rather
        /// than overwriting the container mid-animation. Any type other than LARGE uses the small
        /// slot.
        /// </summary>
        private void QueuePopup(PopupCreateInfo popupInfo)
        {
            if (popupInfo.PopupType == PopupType.LARGE)
            {
                if (largePopupBusy)
                {
                    // Queue the popup if one is already showing
                    largePopupQueue.Enqueue(popupInfo);
                    return;
                }
                largePopupBusy = true;
            }
            else
            {
                if (smallPopupBusy)
                {
                    // Queue the popup if one is already showing
                    smallPopupQueue.Enqueue(popupInfo);
                    return;
                }
                smallPopupBusy = true;
            }

            ShowInfo(popupInfo);
        }

        /// <summary>
        /// Shared by first-time shows and queued shows from OnPopupClosed; busy-flag handling is
        /// left to those callers.
        /// </summary>
        private void ShowInfo(PopupCreateInfo popupInfo)
        {
            PopupContainer container = GetContainer(popupInfo.PopupType);
            container.SetupPopup(popupInfo);
            ShowContainer(container, popupInfo.PopupType);
            
            if (popupInfo.BlockBackground)
                FadeBackground();
        }

        private void FadeBackground()
        {
            // A fade-out still running would switch the image off when it ends.
            fadeImage.DOKill();
            fadeImage.gameObject.SetActive(true);
            // The alpha is reset to 0 before tweening, so every blocking popup fades in from fully
            // clear, even if the image was still partly dim from an earlier popup.
            Color color = fadeImage.color;
            color.a = 0f;
            fadeImage.color = color;
            fadeImage.DOFade(ALPHA_FADE, TWEEN_DURATION);
        }

        /// <summary>
        /// The hide animation is chosen by the popup type in the passed info. That info's
        /// BlockBackground decides whether the dim image fades out. The queue advances only when
        /// the hide tween completes, not when this method returns.
        /// </summary>
        public static void CloseContainer(PopupContainer popupContainer, PopupCreateInfo popupCreateInfo)
        {
            switch (popupCreateInfo.PopupType)
            {
                case PopupType.LARGE:
                    MinimizeContainer(popupContainer, popupCreateInfo.PopupType);
                    break;
                case PopupType.SMALL:
                    HideRightContainer(popupContainer, popupCreateInfo.PopupType);
                    break;
            }

            // If the next queued popup also blocks the background, its FadeBackground kills this
            // fade-out. The OnComplete that would deactivate the image then never runs, and the
            // image is faded back in.
            if (popupCreateInfo.BlockBackground)
            {
                // On completion the image is deactivated as well as made transparent, so it no
                // longer covers the screen.
                Instance.fadeImage.DOFade(0f, TWEEN_DURATION)
                    .OnComplete(() => Instance.fadeImage.gameObject.SetActive(false));
            }
        }

        public static void ClosePopups()
        {
            // Containers are hidden at once without a tween and the queues are emptied and freed so
            // nothing follows; only the background fade is animated.
            Instance.largePopup.gameObject.SetActive(false);
            Instance.smallPopup.gameObject.SetActive(false);
            Instance.largePopupQueue.Clear();
            Instance.smallPopupQueue.Clear();
            Instance.largePopupBusy = false;
            Instance.smallPopupBusy = false;
            
            // This fade-out runs whether or not the popups that were open blocked the background.
            Instance.fadeImage.DOFade(0f, TWEEN_DURATION)
                .OnComplete(() => Instance.fadeImage.gameObject.SetActive(false));
        }

        /* 
         * Called after a popup has closed, so that if there is another in the queue we can spawn it
         */
        private static void OnPopupClosed(PopupType popupType)
        {
            // The slot is freed only when its queue is empty; otherwise the next popup takes over
            // the container without clearing the busy flag.
            if (popupType == PopupType.LARGE)
            {
                if (Instance.largePopupQueue.Count > 0)
                {
                    PopupCreateInfo next = Instance.largePopupQueue.Dequeue();
                    Instance.ShowInfo(next);
                }
                else
                {
                    Instance.largePopupBusy = false;
                }
            }
            else
            {
                if (Instance.smallPopupQueue.Count > 0)
                {
                    PopupCreateInfo next = Instance.smallPopupQueue.Dequeue();
                    Instance.ShowInfo(next);
                }
                else
                {
                    Instance.smallPopupBusy = false;
                }
            }
        }

        /// <summary>
        /// Routes to the per-type show animation; a type matching neither case is set up but never
        /// made visible.
        /// </summary>
        private static void ShowContainer(PopupContainer popupContainer, PopupType popupType)
        {
            switch (popupType)
            {
                case PopupType.LARGE:
                    MaximizeContainer(popupContainer);
                    break;
                case PopupType.SMALL:
                    ShowRightContainer(popupContainer);
                    break;
            }
        }

        /// <summary>
        /// The scale is set to zero before activating, so the container never flashes at full size
        /// before the tween starts. InExpo starts slowly and speeds up toward full size.
        /// </summary>
        private static void MaximizeContainer(PopupContainer popupContainer)
        {
            popupContainer.transform.localScale = Vector3.zero;
            popupContainer.gameObject.SetActive(true);
            popupContainer.transform.DOScale(Vector3.one, TWEEN_DURATION).SetEase(Ease.InExpo);
        }

        /// <summary>
        /// The object is deactivated and the queue advanced only in OnComplete, so the next popup
        /// reuses the container only after it has fully shrunk.
        /// </summary>
        private static void MinimizeContainer(PopupContainer popupContainer, PopupType popupType)
        {
            popupContainer.transform.DOScale(Vector3.zero, TWEEN_DURATION).SetEase(Ease.OutCubic)
                .OnComplete(()=>
                {
                    popupContainer.gameObject.SetActive(false);
                    OnPopupClosed(popupType);
                });
        }

        /// <summary>
        /// Slides the container's anchored X back to 0 after activating it; the Y and Z anchored
        /// positions are left unchanged.
        /// </summary>
        private static void ShowRightContainer(PopupContainer popupContainer)
        {
            popupContainer.gameObject.SetActive(true);
            ((RectTransform)popupContainer.transform).DOAnchorPos3DX(0f, TWEEN_DURATION).SetEase(Ease.OutCubic);
        }

        /// <summary>
        /// Moves the container SIDE_MOVEMENT units along anchored X before deactivating it. That
        /// leaves it off position, so the next ShowRightContainer slides it in from there.
        /// </summary>
        private static void HideRightContainer(PopupContainer popupContainer, PopupType popupType)
        {
            ((RectTransform)popupContainer.transform).DOAnchorPos3DX(SIDE_MOVEMENT, TWEEN_DURATION).SetEase(Ease.OutCubic)
                .OnComplete(()=>
                {
                    popupContainer.gameObject.SetActive(false);
                    OnPopupClosed(popupType);
                });
        }

        /// <summary>
        /// Any type that is not LARGE maps to the small container, matching the slot choice in
        /// QueuePopup.
        /// </summary>
        private PopupContainer GetContainer(PopupType popupType)
        {
            if (popupType == PopupType.LARGE)
                return largePopup;
            else
                return smallPopup;
        }

        /// <summary>
        /// Removes only waiting entries; a popup already on screen stays open and its slot stays
        /// busy until it closes.
        /// </summary>
        public static void ClearLargePopupQueue()
        {
            Instance.largePopupQueue.Clear();
        }

        public static void ClearSmallPopupQueue()
        {
            Instance.smallPopupQueue.Clear();
        }

        /// <summary>
        /// Queued popups are dropped, but the open ones still close normally and then free their
        /// slots, because their queues are empty.
        /// </summary>
        public static void ClearAllQueues()
        {
            Instance.largePopupQueue.Clear();
            Instance.smallPopupQueue.Clear();
        }

#region Predefined Popups

        /// <summary>
        /// Each predefined factory below returns a new large popup that blocks the background and
        /// has a single right-hand "Continue" button. Its strings are localised through
        /// LocalisationManager.T when the info is built.
        /// </summary>
        public static PopupCreateInfo GetCongratulationsInfo()
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("Congratulations!");

            PopupContent imageContent = new PopupContent();
            imageContent.ContentType = PopupContentType.IMAGE;
            // The sprite is read from the scene instance, so this factory also needs a
            // PopupManager in the scene.
            imageContent.Image = Instance.congratulationsSprite;
            imageContent.Color = Color.white;

            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = LocalisationManager.T("You did great!");

            // The array order sets the content order: the image comes before the text.
            info.Content = new PopupContent[] {imageContent, textContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

        public static PopupCreateInfo GetPerfectPaymentInfo()
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("Congratulations!");

            PopupContent imageContent = new PopupContent();
            imageContent.ContentType = PopupContentType.IMAGE;
            imageContent.Image = Instance.congratulationsSprite;
            imageContent.Color = Color.white;

            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = LocalisationManager.T("You made a perfect payment!");

            info.Content = new PopupContent[] {imageContent, textContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

        public static PopupCreateInfo GetOverpaidInfo(float changeAmount)
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("Congratulations!");

            PopupContent imageContent = new PopupContent();
            imageContent.ContentType = PopupContentType.IMAGE;
            imageContent.Image = Instance.congratulationsSprite;
            imageContent.Color = Color.white;

            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = LocalisationManager.T("You paid enough money!");

            PopupContent changeContent = new PopupContent();
            changeContent.ContentType = PopupContentType.TEXT;
            // The amount is formatted with float.ToString() under the current culture, with "€"
            // appended. For example, 2.5 becomes "2.5€" or "2,5€" depending on the culture's
            // decimal separator.
            changeContent.Text = LocalisationManager.T("You change is: ") + changeAmount.ToString() + "€";

            info.Content = new PopupContent[] {imageContent, textContent, changeContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

        public static PopupCreateInfo GetUnderpaidInfo()
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("Try Again");

            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = LocalisationManager.T("Not enough money!");

            info.Content = new PopupContent[] {textContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

        public static PopupCreateInfo GetMonthEconomicsInfo()
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("Well Done");

            // The figures are read from Player.LastMonthEconomics when this info is built, not
            // when it is shown. A popup that waits in the queue shows the values from creation
            // time.
            string economics =
                LocalisationManager.T("This month you spent") + Environment.NewLine
                                                              + LocalisationManager.T("Obligatory spending: ") + Player.LastMonthEconomics.GetObligatorySpending().ToString() + "€" + Environment.NewLine
                                                              + LocalisationManager.T("Optional spending: ") + Player.LastMonthEconomics.GetOptionalSpending().ToString() + "€" + Environment.NewLine
                                                              + LocalisationManager.T("Total: ") + Player.LastMonthEconomics.GetAmountSpent().ToString() + "€";
            
            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = economics;

            info.Content = new PopupContent[] {textContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

        public static PopupCreateInfo GetMonthStartInfo()
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("New Month");

            // Player.SALARY is added after the localised label, so the amount itself is not part
            // of the localised string.
            string desc =
                LocalisationManager.T("A new month starts") + Environment.NewLine
                                                            + LocalisationManager.T("You get paid : ") + Player.SALARY.ToString() + "€";

            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = desc;

            info.Content = new PopupContent[] {textContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

        public static PopupCreateInfo GetInsufficientFundsInfo()
        {
            PopupCreateInfo info = new PopupCreateInfo();
            info.PopupType = PopupType.LARGE;
            info.Title = LocalisationManager.T("Insufficient Funds");

            PopupContent textContent = new PopupContent();
            textContent.ContentType = PopupContentType.TEXT;
            textContent.Text = LocalisationManager.T("You dont have enough money for this payment");

            PopupContent tipContent = new PopupContent();
            tipContent.ContentType = PopupContentType.TEXT;
            tipContent.Text = LocalisationManager.T("Keep better track of your budget");

            // Two separate text contents, so the tip is shown as its own block after the main
            // message.
            info.Content = new PopupContent[] {textContent, tipContent};
            info.RightButtonCreateInfo = new PopupButtonCreateInfo()
            {
                IsUsed = true,
                Text = LocalisationManager.T("Continue")
            };
            info.BlockBackground = true;

            return info;
        }

#endregion
    }
}
