using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Solvaria.IPInformer.Fundamental;
using Solvaria.IPInformer.ModuleLayer;
using StandIns;
using Xunit;

namespace Solvaria.IPInformer.Tests
{
	public class IPManagerTests
	{
		[Fact]
		public void GetIPReadsThePublicIPFromTheServiceAndAnInternalIPOfThisHost()
		{
			IPProperty ip;
			using (new PublicIPStandIn(18352))
			{
				ip = IPManager.GetIP("http://127.0.0.1:18352/");
			}

			Assert.Equal("127.0.0.1", ip.PublicIP);
			IPAddress[] addresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
			Assert.Contains(ip.InternalIP, addresses.Select(address => address.ToString()));
			// The internal IP must be non-loopback only when this host has a non-loopback IPv4
			// address to offer.
			if (addresses.Any(address => address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IPAddress.IsLoopback(address)))
			{
				Assert.False(IPAddress.IsLoopback(IPAddress.Parse(ip.InternalIP)));
			}
			// UpdateDateTime is set at the moment of the call.
			Assert.InRange(ip.UpdateDateTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
		}
	}

	public class InformOptionStorageTests
	{
		[Fact]
		public void SavedOptionsComeBackAndReplaceEarlierOnes()
		{
			InformManager.Save(InformTests.Options("earlier.example.com"));
			// The second save must replace the first, so the expected server is smtp.example.com.
			InformManager.Save(InformTests.Options("smtp.example.com"));

			InformOptionProperty loaded = InformManager.GetInformOption();

			Assert.Equal("receiver@example.com", loaded.ReceiverInbox);
			Assert.Equal("smtp.example.com", loaded.SmtpServerAddress);
			Assert.Equal("informer", loaded.UserName);
			// The password stays encrypted in storage and decrypts back to "secret".
			Assert.Equal("secret", Utility.Decrypt(loaded.EncryptedPassword));
			Assert.Equal("sender@example.com", loaded.SenderOutbox);
		}

		[Fact]
		public void GetInformOptionIsNullWhenNothingWasSaved()
		{
			// With the file gone, there is nothing left to load.
			File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InformOption.xml"));

			Assert.Null(InformManager.GetInformOption());
		}
	}

	public class InformTests
	{
		internal static InformOptionProperty Options(string smtpServerAddress)
		{
			return new InformOptionProperty
			{
				ReceiverInbox = "receiver@example.com",
				SmtpServerAddress = smtpServerAddress,
				UserName = "informer",
				EncryptedPassword = Utility.Encrypt("secret"),
				SenderOutbox = "sender@example.com"
			};
		}

		private static IPProperty IP(string internalIP, string publicIP)
		{
			// A null internal IP yields a null IPProperty, which lets the cases pass a missing
			// last or current reading.
			return internalIP == null ? null : new IPProperty { InternalIP = internalIP, PublicIP = publicIP, UpdateDateTime = DateTime.Now };
		}

		/// <summary>
		/// The cases are a first reading against a null last (true), the same pair (false), a
		/// changed internal IP (true), a changed public IP (true), and a null current (false).
		/// </summary>
		[Theory]
		[InlineData(null, null, "10.0.0.2", "1.2.3.4", true)]
		[InlineData("10.0.0.2", "1.2.3.4", "10.0.0.2", "1.2.3.4", false)]
		[InlineData("10.0.0.3", "1.2.3.4", "10.0.0.2", "1.2.3.4", true)]
		[InlineData("10.0.0.2", "1.2.3.5", "10.0.0.2", "1.2.3.4", true)]
		[InlineData("10.0.0.2", "1.2.3.4", null, null, false)]
		public void InformTellsAChange(string ordinaryInternal, string ordinaryPublic, string currentInternal,
			string currentPublic, bool changed)
		{
			Assert.Equal(changed, InformManager.Inform(IP(ordinaryInternal, ordinaryPublic), IP(currentInternal, currentPublic), null));
		}

		[Fact]
		public void InformMailsTheChangeAfterLogInWithTheDecryptedPassword()
		{
			// A fresh folder per run means the only .eml found is this test's own.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			using (new SmtpStandIn(folder, "informer", "secret"))
			{
				Assert.True(InformManager.Inform(null, IP("10.0.0.2", "1.2.3.4"), Options("localhost")));

				string[] mails = new string[0];
				// The mail is written asynchronously, so the test polls for up to 100 × 100 ms,
				// which is 10 seconds.
				for (int wait = 0; wait < 100 && mails.Length == 0; wait++)
				{
					Thread.Sleep(100);
					mails = Directory.GetFiles(folder, "*.eml");
				}
				// The body comes quoted-printable: its soft line breaks are joined again.
				string mail = File.ReadAllText(Assert.Single(mails)).Replace("=\r\n", "");
				Assert.Contains("From: sender@example.com", mail);
				Assert.Contains("To: receiver@example.com", mail);
				Assert.Contains("Subject: IP Information", mail);
				Assert.Contains("internal IP is: 10.0.0.2;", mail);
				Assert.Contains("public IP is: 1.2.3.4;", mail);

				// A refused log-in is traced, not thrown on the completion callback.
				InformOptionProperty refused = Options("localhost");
				refused.EncryptedPassword = Utility.Encrypt("wrong");
				StringWriter trace = new StringWriter();
				// The listener is named so that it can be removed by name afterwards.
				Trace.Listeners.Add(new TextWriterTraceListener(trace, "refused"));
				// A change is still reported with the wrong password, because the failed log-in
				// shows up only in the trace.
				Assert.True(InformManager.Inform(null, IP("10.0.0.2", "1.2.3.4"), refused));
				for (int wait = 0; wait < 100 && !trace.ToString().Contains("SmtpException"); wait++)
				{
					Thread.Sleep(100);
				}
				Trace.Listeners.Remove("refused");
				Assert.Contains("SmtpException", trace.ToString());
			}
		}
	}
}
