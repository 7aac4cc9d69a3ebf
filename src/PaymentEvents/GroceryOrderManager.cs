/*
 * Builds a grocery bill from a random pick of the product list and hands it to PaymentEventManager
 * as an obligatory shopping payment with a fixed cost. The pick comes from sorting the products by
 * a random key and taking the first productsPerOrder of them. The cost is the sum of each
 * product's cost, rounded to cents.
 */
using System.Collections.Generic;
using System.Linq;
using AldaRio.General;
using Peldenor.Localisation;
using UnityEngine;

namespace PaymentEvents
{
    /// <summary>
    /// Puts a few products of the list in an order and asks for their total as a shopping payment.
    /// </summary>
    public class GroceryOrderManager : MonoBehaviour
    {
        [SerializeField] private ProductList productList;
        [SerializeField] private int productsPerOrder = 3;

        /// <summary>
        /// Set in Awake; a caller before then gets the first one found in the scene.
        /// </summary>
        private static GroceryOrderManager instance;
        public static GroceryOrderManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<GroceryOrderManager>();
                }

                return instance;
            }
        }

        private void Awake()
        {
            instance = this;
        }

        public void StartGroceryOrder()
        {
            // Each product gets its own Random.value as its sort key, so no product comes twice,
            // and a list shorter than productsPerOrder gives all of its products.
            List<Product> order = productList.Products.OrderBy(product => Random.value).Take(productsPerOrder).ToList();

            // Each cost is rounded to cents before summing, so 1.299 and 2.499 euros give 130 +
            // 250 = 380 cents. IsCostRandomized false keeps StartEvent from changing that total.
            PaymentEvent groceries = new PaymentEvent
            {
                Type = Type.SHOPPING_EVENT,
                Name = "Groceries",
                Description = string.Join(", ", order.Select(product => LocalisationManager.T(product.Title))),
                AverageCostInCents = order.Sum(product => Mathf.RoundToInt(product.Cost * 100)),
                IsCostRandomized = false,
                IsEventOptional = false
            };

            // StartEvent shows the insufficient-funds popup and opens no panel when the player has
            // too little money.
            PaymentEventManager.Instance.StartEvent(groceries);
        }
    }
}
