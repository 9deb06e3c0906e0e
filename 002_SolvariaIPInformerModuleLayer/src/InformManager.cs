using System;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;

namespace Solvaria.IPInformer.ModuleLayer
{
	public static class InformManager
	{
		public static Fundamental.InformOptionProperty GetInformOption()
		{
			return null;
		}

		/// <summary>
		/// Returns true only when currentIP is non-null and either address differs from ordinaryIP,
		/// or ordinaryIP is null, so the first check always reports a change.
		/// </summary>
		public static bool Inform(Fundamental.IPProperty ordinaryIP, Fundamental.IPProperty currentIP,
									Fundamental.InformOptionProperty informOptions)
		{
			if (currentIP == null) return false;

			if (ordinaryIP == null || ordinaryIP.InternalIP != currentIP.InternalIP ||
				ordinaryIP.PublicIP != currentIP.PublicIP)
			{
				// A true result means a change was found, not that mail was sent: null options
				// skip sending and SendAsync only starts delivery.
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
			smtpClient.Credentials = new NetworkCredential(informOptions.UserName,
				Fundamental.Utility.Decrypt(informOptions.EncryptedPassword));

			smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
			smtpClient.SendCompleted += smtpClient_SendCompleted;
			// Sending is asynchronous, so delivery failures surface later in SendCompleted rather
			// than here.
			smtpClient.SendAsync(mail, null);
		}

		public static void Save(Fundamental.InformOptionProperty informOptionProperty)
		{
		}

		private static void smtpClient_SendCompleted(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				// This throws on the completion callback, outside any caller's try block.
				throw new Exception(e.Error.Message, e.Error);
			}
		}
	}
}
