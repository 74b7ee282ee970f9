// Stand-in for the store's receipt validation (UnityEngine.Purchasing.Security): without the app's keys every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public enum GooglePurchaseState { Purchased }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
        public string purchaseToken { get; set; }
        public GooglePurchaseState purchaseState { get; set; }
    }

    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        // The project has no store keys, so no receipt can be verified: always refused.
        public IPurchaseReceipt[] Validate(string receipt)
        {
            throw new IAPSecurityException("no store key to validate the receipt");
        }
    }
}
