/*
 * Fills one popup view from a PopupCreateInfo, and can be filled again with new info. Each
 * SetupPopup destroys the body items it made last time, then makes a fresh copy of the text or
 * image template for each content entry. It also wires the right button anew. A click on that
 * button runs the info's action, then passes this container and the info to
 * PopupManager.CloseContainer.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Popup
{
    /// <summary>
    /// One popup on screen: its title, a body item made from the text or image template for each
    /// content, and the right button.
    /// </summary>
    public class PopupContainer : MonoBehaviour
    {
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private Transform contentParent;
        [SerializeField] private TMP_Text textTemplate;
        [SerializeField] private Image imageTemplate;
        [SerializeField] private Button rightButton;
        [SerializeField] private TMP_Text rightButtonText;
        [SerializeField] private float itemSpacing = 90f;

        /// <summary>
        /// The body items made by the last SetupPopup, kept so the next call can destroy them.
        /// </summary>
        private readonly List<GameObject> contentItems = new List<GameObject>();

        public void SetupPopup(PopupCreateInfo info)
        {
            titleText.text = info.Title;

            foreach (GameObject item in contentItems)
            {
                // Destroy removes the object at the end of the frame; clearing the list right
                // after keeps the old items out of later calls.
                Destroy(item);
            }
            contentItems.Clear();

            // A null Content throws here; an empty array leaves the body empty. With the default
            // spacing of 90, the third item (i = 2) sits at y = -180 from the parent's anchor.
            for (int i = 0; i < info.Content.Length; i++)
            {
                PopupContent content = info.Content[i];
                GameObject item;
                // Every content type other than IMAGE is shown as text.
                if (content.ContentType == PopupContentType.IMAGE)
                {
                    Image image = Instantiate(imageTemplate, contentParent);
                    image.sprite = content.Image;
                    image.color = content.Color;
                    item = image.gameObject;
                }
                else
                {
                    TMP_Text text = Instantiate(textTemplate, contentParent);
                    text.text = content.Text;
                    item = text.gameObject;
                }

                // There is no layout group: the items are stacked downwards.
                ((RectTransform)item.transform).anchoredPosition = new Vector2(0, -i * itemSpacing);
                contentItems.Add(item);
            }

            // The button's text is still set when the button is hidden.
            rightButton.gameObject.SetActive(info.RightButtonCreateInfo.IsUsed);
            rightButtonText.text = info.RightButtonCreateInfo.Text;
            // Clearing first keeps a click from also running the actions of popups shown earlier
            // in this container.
            rightButton.onClick.RemoveAllListeners();
            rightButton.onClick.AddListener(() =>
            {
                // The action runs before the container closes, so it can open another panel, as
                // the result popup of a payment opens the calendar.
                info.RightButtonCreateInfo.OnClickAction?.Invoke();
                PopupManager.CloseContainer(this, info);
            });
        }
    }
}
