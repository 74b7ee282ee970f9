/*
 * Checks a completed store purchase's receipt with Unity IAP's cross-platform validator and
 * forwards each product in it to the game server through APICom. Google receipts are forwarded
 * only in the Purchased state, Apple ones with a placeholder token. A receipt that fails
 * validation raises IAPSecurityException, which is logged and nothing is sent.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class Purchases : MonoBehaviour {

    public int coins;
    public int diamonds;                

    public void Purchased(Product producto)
    {
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        bool valid = true;
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(producto.receipt);
            // Each receipt is sent to the server
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                if (null != google && google.purchaseState == GooglePurchaseState.Purchased)
                {
                    APICom.instance.SendIAP(google.productID, google.purchaseToken, google.transactionID);
                }

                AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
                if (null != apple)
                {
                    // A fixed placeholder fills the token argument for Apple receipts.
                    APICom.instance.SendIAP(productReceipt.productID, "___", productReceipt.transactionID);
                }
                
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            valid = false;
        }
    }
}
