/*
 * Shows one calendar cell: the day number, a background color, a current-day marker and an
 * optional event icon on a button. SetDay fills the cell and wires the button to the day's event.
 * SetAsCurrentDay, DayPassed or DayOutOfMonth then restyle it. They must be called after SetDay,
 * because SetDay resets the color and the marker, and SetButton resets the button's interactable
 * state. StartEvent fires the same listener that a click would.
 */
using PaymentEvents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Calendar
{
    public class DayContainer : MonoBehaviour
    {
        /// <summary>
        /// Passed and out-of-month cells share this grey. Active and current days are both white,
        /// so only currentDayImageGO marks the current day.
        /// </summary>
        private static readonly Color passedDayColor = new Color(0.3f, 0.3f, 0.3f);
        private static readonly Color activeDayColor = Color.white;
        private static readonly Color currentDayColor = Color.white;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private Image eventIcon;
        [SerializeField] private Button button;
        [SerializeField] private TMP_Text text;
        [SerializeField] private GameObject currentDayImageGO;

        public void SetDay(Day day, PaymentEvent paymentEvent)
        {
            // Shows the text again that DayOutOfMonth hides, so a reused cell recovers it.
            text.gameObject.SetActive(true);
            text.text = day.DayOfTheMonth.ToString();
            SetButton(paymentEvent);
            
            backgroundImage.color = activeDayColor;
            
            currentDayImageGO.SetActive(false);
        }

        public void SetAsCurrentDay()
        {
            // Enables the button even on a day without an event. A click then runs no listener,
            // since SetButton removed them all.
            button.interactable = true;
            backgroundImage.color = currentDayColor;
            currentDayImageGO.SetActive(true);
        }

        public void DayPassed()
        {
            backgroundImage.color = passedDayColor;
            button.interactable = false;
            currentDayImageGO.SetActive(false);
        }

        public void DayOutOfMonth()
        {
            backgroundImage.color = passedDayColor;
            button.interactable = false;
            eventIcon.gameObject.SetActive(false);
            text.gameObject.SetActive(false);
            
            currentDayImageGO.SetActive(false);
        }

        /// <summary>
        /// Runs whatever listener SetButton attached, or nothing on a day without an event. The
        /// button's interactable state is not checked.
        /// </summary>
        public void StartEvent()
        {
            button.onClick.Invoke();
        }
        
        public Sprite GetEventIcon()
        {
            return eventIcon.sprite;
        }

        private void SetButton(PaymentEvent paymentEvent)
        {
            // A reused cell drops the listener of the day it showed before.
            button.onClick.RemoveAllListeners();
            if (paymentEvent.Type != Type.NO_EVENT)
            {
                button.interactable = true;

                if (paymentEvent.Type == Type.SHOPPING_EVENT)
                {
                    // Shopping days open the grocery order. Every other event type passes the
                    // captured paymentEvent to the payment event manager.
                    button.onClick.AddListener(() =>
                    {
                        GroceryOrderManager.Instance.StartGroceryOrder();
                    });
                }
                else
                {
                    button.onClick.AddListener(() =>
                    {
                        PaymentEventManager.Instance.StartEvent(paymentEvent);
                    });
                }
                
                eventIcon.sprite = paymentEvent.CalendarIcon;
                eventIcon.color = paymentEvent.IconColor;
                eventIcon.gameObject.SetActive(true);
                eventIcon.preserveAspect = true;
            }
            else
            {
                button.interactable = false;
                eventIcon.gameObject.SetActive(false);
            }
        }
    }
}
