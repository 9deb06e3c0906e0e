// The one example of this library: a console program that plays the front end that calls it.
using System;
using System.Threading;
using Solvaria.IPInformer.Fundamental;
using Solvaria.IPInformer.ModuleLayer;

namespace IPInformerExample
{
	public static class Program
	{
		/// <summary>
		/// "save" with exactly six arguments stores the options, with the password encrypted before
		/// it is stored, and returns 0. "check" with two or three arguments starts polling. Any
		/// other shape of arguments prints the usage and returns 2. An ArgumentException, such as
		/// the one the options setters throw on a blank field, prints its message and returns 1.
		/// </summary>
		public static int Main(string[] args)
		{
			try
			{
				if (args.Length == 6 && args[0] == "save")
				{
					InformManager.Save(new InformOptionProperty
					{
						ReceiverInbox = args[1],
						SmtpServerAddress = args[2],
						UserName = args[3],
						EncryptedPassword = Utility.Encrypt(args[4]),
						SenderOutbox = args[5]
					});
					return 0;
				}
				if ((args.Length == 2 || args.Length == 3) && args[0] == "check")
				{
					// Without a third argument the poll interval is 60 seconds.
					Check(args[1], args.Length == 3 ? int.Parse(args[2]) : 60);
				}
			}
			catch (ArgumentException e)
			{
				Console.Error.WriteLine(e.Message);
				return 1;
			}
			Console.Error.WriteLine("usage: save <receiverInbox> <smtpServerAddress> <userName> <password> <senderOutbox>");
			Console.Error.WriteLine("       check <publicIPCheckAddress> [seconds]");
			return 2;
		}

		private static void Check(string publicIPCheckAddress, int seconds)
		{
			InformOptionProperty options = InformManager.GetInformOption();
			// Because last starts as null, the first round counts as a change.
			IPProperty last = null;
			while (true)
			{
				IPProperty current = IPManager.GetIP(publicIPCheckAddress);
				bool changed = InformManager.Inform(last, current, options);
				Console.WriteLine("Internal IP: {0}; public IP: {1}; changed: {2}", current.InternalIP, current.PublicIP, changed);
				// The reading just taken becomes the baseline for the next comparison.
				last = current;
				// The interval is given in seconds, so 60 becomes 60000 milliseconds.
				Thread.Sleep(seconds * 1000);
			}
		}
	}
}
