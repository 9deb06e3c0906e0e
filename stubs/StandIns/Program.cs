// Stand-in for tests and tries: starts the mail and public-IP stand-ins until the process is stopped.
using System;
using System.Threading;

namespace StandIns
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 4)
			{
				Console.Error.WriteLine("usage: StandIns <folder> <userName> <password> <port>");
				return 2;
			}
			new SmtpStandIn(args[0], args[1], args[2]);
			new PublicIPStandIn(int.Parse(args[3]));
			Console.WriteLine("SMTP on 127.0.0.1:25, mail into {0}; public IP on http://127.0.0.1:{1}/", args[0], args[3]);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
