// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security): plain replacement; it never validates a receipt.
namespace UnityEngine.Purchasing.Security
{
	public class CrossPlatformValidator
	{
	}
}
