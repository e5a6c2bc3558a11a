// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): this validator has no store key, so
// it refuses every receipt with IAPSecurityException and the game's purchase check stays in force.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            // Unity IAP returns the receipts that pass; this always throws.
            throw new IAPSecurityException("No store key in this stand-in: every receipt is refused.");
        }
    }

    public interface IPurchaseReceipt
    {
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }
}
