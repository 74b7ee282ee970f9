// Stand-in for the in-app store (UnityEngine.Purchasing): a product button whose purchase answers unpaid; only a test's own call makes it pay.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class Product
    {
        public string id;
        public string receipt;
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(PurchaseProduct);
        }

        // The store never takes payment here.
        public void PurchaseProduct()
        {
            Engine.Log("Store: purchase of " + productId + " not paid");
        }

        // Tests only: the store reports this product paid, with the given receipt.
        public void CompletePurchaseForTest(string receipt)
        {
            Engine.Log("Store: purchase of " + productId + " paid (test)");
            onPurchaseComplete.Invoke(new Product { id = productId, receipt = receipt });
        }
    }
}
