// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.IAPSecurityException): a receipt failed
// validation.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}
}
