/*
 * Pools money notes by denomination and shows a requested breakdown in the wallet or the drop
 * zone. Awake registers each serialized note as both the template and the first pooled item of its
 * denomination, then hides and initializes it. ShowMoney first returns all shown notes to their
 * pools, then takes the notes each count needs and hands each denomination's batch to the wallet
 * or the drop zone. Wallet.Instance and MoneyDropZone.Instance must resolve during Awake, since
 * the notes are initialized there.
 */
using System.Collections.Generic;
using AldaRio.General;
using UnityEngine;

namespace Money
{
    public class MoneyGameobjectManager : MonoBehaviour
    {
        [SerializeField] MoneyGameObject[] moneyPrefabs;
        /// <summary>
        /// Dictionary.Add throws if two serialized notes share a denomination.
        /// </summary>
        readonly Dictionary<MoneyDenomination, GameObject> moneyDenominationMap = new();
        /// <summary>
        /// Queues of hidden notes ready for reuse.
        /// </summary>
        readonly Dictionary<MoneyDenomination, Queue<GameObject>> moneyPool = new();
        /// <summary>
        /// Every note handed out since the last HideAllMoney, so that all of them can be returned
        /// to their pools.
        /// </summary>
        readonly List<GameObject> activeMoneyObjects = new();

        [SerializeField] RectTransform tableRect;
        const float offsetStep = 10f;
        
        [SerializeField] Transform moneyParent;
        [SerializeField] Canvas canvas;
        
        private static MoneyGameobjectManager instance;
        /// <summary>
        /// Falls back to a scene search if accessed before Awake has set the field.
        /// </summary>
        public static MoneyGameobjectManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindFirstObjectByType<MoneyGameobjectManager>();
                }
                return instance;
            }
        }
        
       private void Awake()
       {
           instance = this;
           Initialize();
       }
        
       
       private void Initialize()
       {
           for (int i = 0; i < moneyPrefabs.Length; i++)
           {
               var denomination = moneyPrefabs[i].MoneyDenomination;
               moneyDenominationMap.Add(denomination, moneyPrefabs[i].gameObject);
               moneyPool.Add(denomination, new Queue<GameObject>());
               // The serialized note object itself is the first pooled item, so the first request
               // for that denomination reuses it instead of instantiating.
               moneyPool[denomination].Enqueue(moneyPrefabs[i].gameObject);
               moneyPrefabs[i].gameObject.SetActive(false);
               moneyPrefabs[i].Initialize(canvas, moneyParent, Wallet.Instance, MoneyDropZone.Instance);
           }
       }
       
       
       public void ShowMoney(ShowMoneyInfo showMoneyInfo)
       {
           // Clears both areas and pools every shown note, so a call replaces what is on screen
           // rather than adding to it.
           HideAllMoney();

           foreach (var denomCount in showMoneyInfo.MoneyBreakdown.Breakdown)
           {
               // A denomination with no template is skipped with a warning, and its count is
               // ignored.
               if (!moneyDenominationMap.ContainsKey(denomCount.denomination))
               {
                   Debug.LogWarning($"No prefab found for denomination: {denomCount.denomination.Name}");
                   continue;
               }
               
               GameObject prefab = moneyDenominationMap[denomCount.denomination];
               List<MoneyGameObject> moneyList = new List<MoneyGameObject>();
               for (int j = 0; j < denomCount.count; j++)
               {
                   // Pooled notes keep whatever scale they last had, so the next line resets it.
                   MoneyGameObject newMoneyObject = GetPooledMoney(denomCount.denomination, prefab);
           
                   //Keep the pooled objects at its default scale
                   newMoneyObject.transform.localScale = Vector3.one;

                   moneyList.Add(newMoneyObject);
                   activeMoneyObjects.Add(newMoneyObject.gameObject);
               }

               // Each denomination's batch is handed over on its own call. For any other Position,
               // the notes are still tracked as active but given to neither area.
               if (showMoneyInfo.Position == Position.WALLET)
               {
                   Wallet.Instance.ShowMoney(moneyList);
               }
               else if (showMoneyInfo.Position == Position.DROPZONE)
               {
                    MoneyDropZone.Instance.AddMoney(moneyList);
               }
           }
       }

        /// <summary>
        /// For example, with one pooled note and a count of 3, the first note is dequeued and the
        /// other two are instantiated. New notes join the pool only on the next HideAllMoney.
        /// </summary>
        private MoneyGameObject GetPooledMoney(MoneyDenomination denomination, GameObject prefab)
        {
            
            // Creates a queue for a denomination that Initialize did not register.
            if (!moneyPool.TryGetValue(denomination, out Queue<GameObject> pool))
            {
                pool = new Queue<GameObject>();
                moneyPool[denomination] = pool;
            }
            
            if (pool.Count > 0)
            {
                return pool.Dequeue().GetComponent<MoneyGameObject>();
            }

            GameObject newObject = Instantiate(prefab, moneyParent);
            MoneyGameObject newMoneyGameObject = newObject.GetComponent<MoneyGameObject>();
            newMoneyGameObject.Initialize(canvas, moneyParent, Wallet.Instance, MoneyDropZone.Instance);
            return newMoneyGameObject;
        }

       public void HideAllMoney()
       {
           Wallet.Instance.ResetWallet();
           MoneyDropZone.Instance.ResetDropzone();
           
           foreach (var obj in activeMoneyObjects)
           {
               obj.SetActive(false);

               // Objects without a MoneyGameObject are deactivated but not pooled.
               if (obj.TryGetComponent<MoneyGameObject>(out var moneyGameObject))
               {
                   MoneyDenomination denomination = moneyGameObject.MoneyDenomination;

                   if (!moneyPool.ContainsKey(denomination))
                   {
                       moneyPool[denomination] = new Queue<GameObject>();
                   }

                   moneyPool[denomination].Enqueue(obj);
               }
           }

           // The list only ever holds the batch from the latest ShowMoney.
           activeMoneyObjects.Clear();
       }
    }
}
