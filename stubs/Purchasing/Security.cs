// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): plain replacement; it never validates a receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		// There is no real store here, so no receipt is genuine.
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("No store: receipt cannot be validated");
		}
	}
}
