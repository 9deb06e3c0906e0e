/*
 * Builds an IPProperty snapshot from this host's first non-loopback IPv4 address, or else its
 * first resolved address, plus the public IP read as text from the given web address, stamped with
 * local time.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Solvaria.IPInformer.ModuleLayer
{
	public static class IPManager
	{
		public static Fundamental.IPProperty GetIP(string publicIPCheckAddress)
		{
			Fundamental.IPProperty ipProperty = new Fundamental.IPProperty();

			IPAddress[] addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			ipProperty.InternalIP = (Array.Find(addresses, address => address.AddressFamily == AddressFamily.InterNetwork &&
				!IPAddress.IsLoopback(address)) ?? addresses[0]).ToString();
			ipProperty.PublicIP = GetPublicIP(publicIPCheckAddress);
			ipProperty.UpdateDateTime = DateTime.Now;

			return ipProperty;
		}

		private static string GetPublicIP(string publicIPCheckAddress)
		{
			using (WebClient client = new WebClient())
			{
				// The whole response body is taken as the address; Trim removes surrounding
				// whitespace such as a trailing newline.
				return client.DownloadString(publicIPCheckAddress).Trim();
			}
		}
	}
}
