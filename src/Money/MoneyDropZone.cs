/*
 * Keeps a scene-wide drop area that records which money objects lie inside it, along with their
 * running total in cents. AddMoney and RemoveMoney update the set of objects and the total
 * together, and they raise the matching callback only when the set actually changes. The list
 * overload also moves each object to a random point inside the padded zone and activates it.
 * Instance finds the zone lazily if Awake has not yet stored it, and GetMoneyBreakdown groups the
 * set by denomination into a MoneyBreakdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Money
{
    public class MoneyDropZone : MonoBehaviour
    {
        #region Properties

        public RectTransform DropZoneRect => dropZoneRect;

        public static MoneyDropZone Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<MoneyDropZone>();
                }

                return instance;
            }
        }

        #endregion

        #region Editor Fields

        [Header("Drop Zone Settings")] [SerializeField]
        private RectTransform dropZoneRect;

        [Header("Visual Feedback")] [SerializeField]
        private Image dropZoneBackground;

        [SerializeField] private Color normalColor = Color.white;
        [SerializeField] private Color highlightColor = Color.yellow;

        /// <summary>
        /// Running total kept in step by AddMoney, RemoveMoney and ResetDropzone; it is serialized,
        /// so Unity saves it and shows it in the Inspector.
        /// </summary>
        [SerializeField] private int totalValueInCents;

        #endregion

        #region Fields

        /// <summary>
        /// The set makes adding the same object twice a no-op, so the total never counts one piece
        /// twice.
        /// </summary>
        private HashSet<MoneyGameObject> moneyInZone = new();

        #endregion

        #region Events

        public Action<MoneyGameObject> OnMoneyAddedAction;
        public Action<MoneyGameObject> OnMoneyRemovedAction;

        #endregion

        #region Private Fields

        private static MoneyDropZone instance;

        #endregion

        #region Methods

        private void Awake()
        {
            instance = this;
        }

        public void AddMoney(List<MoneyGameObject> moneyList)
        {
            for (int i = 0; i < moneyList.Count; i++)
            {
                // The object is moved and activated even when it was already in the zone and
                // AddMoney skipped it.
                AddMoney(moneyList[i]);

                Vector3 newPosition = GetRandomPosition();
                moneyList[i].transform.position = newPosition;
                moneyList[i].gameObject.SetActive(true);
            }
        }

        public void AddMoney(MoneyGameObject money)
        {
            if (moneyInZone.Contains(money)) return;

            moneyInZone.Add(money);
            totalValueInCents += money.MoneyDenomination.ValueInCents;

            OnMoneyAdded(money);
        }

        public void RemoveMoney(MoneyGameObject money)
        {
            // Remove returns false for an object not in the set, and then the total and the
            // callback are left alone.
            if (moneyInZone.Remove(money))
            {
                totalValueInCents -= money.MoneyDenomination.ValueInCents;

                OnMoneyRemoved(money);
            }
        }

        public void HighlightZone(bool highlight)
        {
            if (dropZoneBackground != null)
            {
                dropZoneBackground.color = highlight ? highlightColor : normalColor;
            }
        }

        public void ResetDropzone()
        {
            // Clears only the bookkeeping: no removal callbacks fire, and the objects stay where
            // they are.
            moneyInZone.Clear();
            totalValueInCents = 0;
        }

        public int GetTotalValueInCents()
        {
            return totalValueInCents;
        }

        public float GetTotalValueInEuros()
        {
            return totalValueInCents / 100f;
        }

        public MoneyBreakdown GetMoneyBreakdown()
        {
            // Grouping uses struct equality on all denomination fields, and AddDenomination then
            // merges any groups that share a cent value.
            Dictionary<MoneyDenomination, int> denominationCounts = new Dictionary<MoneyDenomination, int>();

            foreach (MoneyGameObject money in moneyInZone)
            {
                MoneyDenomination denomination = money.MoneyDenomination;
                if (denominationCounts.ContainsKey(denomination))
                {
                    denominationCounts[denomination]++;
                }
                else
                {
                    denominationCounts[denomination] = 1;
                }
            }

            MoneyBreakdown moneyBreakdown = new MoneyBreakdown(0);
            foreach (MoneyDenomination denomination in denominationCounts.Keys)
            {
                int count = denominationCounts[denomination];
                moneyBreakdown.AddDenomination(denomination, count);
            }

            return moneyBreakdown;
        }

        #endregion

        #region Event Triggers

        private void OnMoneyAdded(MoneyGameObject money)
        {
            OnMoneyAddedAction?.Invoke(money);
        }

        private void OnMoneyRemoved(MoneyGameObject money)
        {
            OnMoneyRemovedAction?.Invoke(money);
        }

        #endregion

        #region Helper Methods

        private Vector3 GetRandomPosition()
        {
            Rect rect = dropZoneRect.rect;
            // Padding is 20% of half the width and height, wherever the pivot is. On a 400-wide
            // rect the padding is 40, so with a centred pivot x falls between -160 and 160.
            float paddingX = rect.width * 0.1f;
            float paddingY = rect.height * 0.1f;

            float minX = rect.xMin + paddingX;
            float maxX = rect.xMax - paddingX;
            float minY = rect.yMin + paddingY;
            float maxY = rect.yMax - paddingY;

            float randomX = UnityEngine.Random.Range(minX, maxX);
            float randomY = UnityEngine.Random.Range(minY, maxY);

            Vector3 localPos = new Vector3(randomX, randomY, 0);
            // The point is picked in the rect's local space and converted to world space for use
            // as transform.position.
            return dropZoneRect.TransformPoint(localPos);
        }

        #endregion
    }
}
