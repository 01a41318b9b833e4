/*
 * Carries a retry count and a timeout for sending a SOAP request, stored as given.
 */
using System;

namespace Dalledor.Onvif
{
	public class SoapSendRequestOptions
	{
		public SoapSendRequestOptions(int retryCount, TimeSpan timeout)
		{
			RetryCount = retryCount;
			Timeout = timeout;
		}

		public int RetryCount { get; }

		public TimeSpan Timeout { get; }
	}
}
