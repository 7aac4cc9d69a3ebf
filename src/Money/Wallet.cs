/*
 * Shows money in a wallet by stacking each piece on an anchor chosen by its denomination, and
 * tracks how many pieces of each it holds. Awake pairs the serialized template array with the
 * anchor array by index, so both arrays must line up and each template's denomination must be
 * distinct. AddMoney reparents and offsets each piece using the per-denomination count, and
 * RemoveMoney only lowers that count. GetBreakdown turns the counts into a MoneyBreakdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Money
{
    public class Wallet : MonoBehaviour
    {
        #region Properties

        public RectTransform RectTransform => walletDropZone;

        public static Wallet Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<Wallet>();
                }

                return instance;
            }
        }

        #endregion

        #region Editor Fields

        [SerializeField] private MoneyGameObject[] moneyDenominationTransforms;
        [SerializeField] private RectTransform[] moneyPositions;
        [SerializeField] private RectTransform walletDropZone;

        #endregion

        #region Fields

        private Dictionary<MoneyDenomination, Transform> walletMoneyDenominationPositions = new();
        private Dictionary<MoneyDenomination, int> walletDenominationCount = new();
        private List<MoneyGameObject> moneyInWallet = new();
        private const float offsetStep = 5f;

        #endregion

        #region Private Fields

        private static Wallet instance;

        #endregion

        #region Methods

        private void Awake()
        {
            Initilize();
        }

        private void Initilize()
        {
            instance = this;
            Canvas.ForceUpdateCanvases();
            for (int i = 0; i < moneyDenominationTransforms.Length; i++)
            {
                MoneyDenomination denomination = moneyDenominationTransforms[i].MoneyDenomination;
                // Dictionary.Add throws on a repeated denomination, and a shorter moneyPositions
                // array throws on the index.
                walletMoneyDenominationPositions.Add(denomination, moneyPositions[i]);
                walletDenominationCount.Add(denomination, 0);
            }
        }

        public void ShowMoney(List<MoneyGameObject> moneyGameObjects)
        {
            for (int i = 0; i < moneyGameObjects.Count; i++)
            {
                AddMoney(moneyGameObjects[i]);
            }
        }

        public void AddMoney(MoneyGameObject moneyGameObject)
        {
            MoneyDenomination denomination = moneyGameObject.MoneyDenomination;
            // A denomination that no template declared throws KeyNotFoundException here.
            moneyGameObject.transform.SetParent(walletMoneyDenominationPositions[denomination]);
            moneyGameObject.transform.localPosition = Vector3.zero;
            // Each piece sits offsetStep higher than the one before it: the third 50-cent piece,
            // added while the count is 2, lands 10 units above its anchor.
            moneyGameObject.transform.localPosition += new Vector3(0, walletDenominationCount[denomination] * offsetStep, 0);
            moneyGameObject.gameObject.SetActive(true);
            moneyInWallet.Add(moneyGameObject);
            walletDenominationCount[denomination]++;
        }

        public void RemoveMoney(MoneyGameObject moneyGameObject)
        {
            // Only the count and the list change; the object keeps its parent and position, and
            // the next piece of that denomination is placed at the freed height.
            if (moneyInWallet.Contains(moneyGameObject))
            {
                MoneyDenomination denomination = moneyGameObject.MoneyDenomination;
                walletDenominationCount[denomination]--;
                moneyInWallet.Remove(moneyGameObject);
            }
        }

        public void ResetWallet()
        {
            // Loops over a copy of the keys so the values can be reset while iterating.
            foreach (var key in new List<MoneyDenomination>(walletDenominationCount.Keys))
            {
                walletDenominationCount[key] = 0;
            }

            moneyInWallet.Clear();
        }

        public MoneyBreakdown GetBreakdown()
        {
            MoneyBreakdown moneyBreakdown = new MoneyBreakdown(0);
            foreach (MoneyDenomination denomination in walletDenominationCount.Keys)
            {
                int count = walletDenominationCount[denomination];
                // Denominations with a count of 0 are skipped by AddDenomination.
                moneyBreakdown.AddDenomination(denomination, count);
            }

            return moneyBreakdown;
        }

        #endregion
    }
}
