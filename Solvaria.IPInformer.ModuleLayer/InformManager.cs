/*
 * Keeps mail settings in an XML file beside the program and emails the machine's internal and
 * public IP when either one changes. Save writes the settings and GetInformOption reads them back,
 * giving options that the public Inform can take. Inform compares the previous and current
 * readings and sends only on a difference. Sending runs asynchronously over SSL, and the
 * completion handler cleans up afterwards.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Xml.Serialization;

namespace Solvaria.IPInformer.ModuleLayer
{
	public static class InformManager
	{
		private static readonly string _informOptionPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InformOption.xml");

		/// <summary>
		/// One serializer, built once, is shared by Save and GetInformOption, so reading and
		/// writing always use the same XML shape.
		/// </summary>
		private static readonly XmlSerializer _informOptionSerializer = new XmlSerializer(typeof(Fundamental.InformOptionProperty));

		/// <summary>
		/// Returns the mail options that Save wrote, or null when none were saved yet.
		/// </summary>
		public static Fundamental.InformOptionProperty GetInformOption()
		{
			if (!File.Exists(_informOptionPath)) return null;

			using (StreamReader reader = new StreamReader(_informOptionPath))
			{
				return (Fundamental.InformOptionProperty)_informOptionSerializer.Deserialize(reader);
			}
		}

		public static bool Inform(Fundamental.IPProperty ordinaryIP, Fundamental.IPProperty currentIP,
									Fundamental.InformOptionProperty informOptions)
		{
			// Without a current reading there is nothing to report, so nothing is sent.
			if (currentIP == null) return false;

			// A null previous reading counts as a change, so the first reading triggers a mail.
			// True is returned even when informOptions is null and the private overload sends
			// nothing.
			if (ordinaryIP == null || ordinaryIP.InternalIP != currentIP.InternalIP ||
				ordinaryIP.PublicIP != currentIP.PublicIP)
			{
				Inform(currentIP, informOptions);

				return true;
			}

			return false;
		}

		private static void Inform(Fundamental.IPProperty currentIP, Fundamental.InformOptionProperty informOptions)
		{
			if (informOptions == null) return;

			MailMessage mail = new MailMessage();
			mail.From = new MailAddress(informOptions.SenderOutbox);
			mail.To.Add(new MailAddress(informOptions.ReceiverInbox));
			mail.Subject = "IP Information";
			mail.Body = string.Format("Your current internal IP is: {0};\nYour current public IP is: {1};" +
										"\n\nUpdate Time:{2};\n\n\nSend by Solvaria IP Informer.",
				currentIP.InternalIP, currentIP.PublicIP, currentIP.UpdateDateTime);

			SmtpClient smtpClient = new SmtpClient(informOptions.SmtpServerAddress);
			smtpClient.EnableSsl = true;
			smtpClient.UseDefaultCredentials = false;
			// Only the encrypted password is stored, and it is decrypted here just to build the
			// credential.
			smtpClient.Credentials = new NetworkCredential(informOptions.UserName,
				Fundamental.Utility.Decrypt(informOptions.EncryptedPassword));

			smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
			smtpClient.SendCompleted += smtpClient_SendCompleted;
			// The message is passed as user state so the handler can dispose it. This method
			// returns before delivery, so send errors never reach the caller.
			smtpClient.SendAsync(mail, mail);
		}

		/// <summary>
		/// Writes the mail options to InformOption.xml beside the program, replacing earlier ones.
		/// </summary>
		public static void Save(Fundamental.InformOptionProperty informOptionProperty)
		{
			using (StreamWriter writer = new StreamWriter(_informOptionPath))
			{
				_informOptionSerializer.Serialize(writer, informOptionProperty);
			}
		}

		private static void smtpClient_SendCompleted(object sender, AsyncCompletedEventArgs e)
		{
			((MailMessage)e.UserState).Dispose();
			((SmtpClient)sender).Dispose();

			if (e.Error != null)
			{
				// Traced, not thrown: a throw on the completion callback, outside any caller's try block,
				// could end the program.
				Trace.TraceError(e.Error.ToString());
			}
		}
	}
}
