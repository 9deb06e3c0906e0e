using System;
using System.Net;

namespace Solvaria.IPInformer.ModuleLayer
{
	public static class IPManager
	{
		public static Fundamental.IPProperty GetIP(string publicIPCheckAddress)
		{
			Fundamental.IPProperty ipProperty = new Fundamental.IPProperty();

			// Takes the first host address, which may be IPv6 or loopback depending on adapter
			// order.
			ipProperty.InternalIP = Dns.GetHostEntry(Dns.GetHostName()).AddressList[0].ToString();
			ipProperty.PublicIP = GetPublicIP(publicIPCheckAddress);
			ipProperty.UpdateDateTime = DateTime.Now;

			return ipProperty;
		}

		private static string GetPublicIP(string publicIPCheckAddress)
		{
			using (WebClient client = new WebClient())
			{
				// The whole response body becomes PublicIP, untrimmed, so any whitespace counts as
				// a change.
				return client.DownloadString(publicIPCheckAddress);
			}
		}
	}
}
