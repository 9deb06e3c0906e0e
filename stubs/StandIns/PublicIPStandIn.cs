// Stand-in for tests and tries: a public-IP service on a loopback port that answers each request
// with the caller's address followed by a line end.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace StandIns
{
	public sealed class PublicIPStandIn : IDisposable
	{
		private readonly HttpListener _listener = new HttpListener();

		public PublicIPStandIn(int port)
		{
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Task.Run(AnswerAsync);
		}

		private async Task AnswerAsync()
		{
			while (_listener.IsListening)
			{
				HttpListenerContext context = await _listener.GetContextAsync();
				byte[] body = Encoding.ASCII.GetBytes(context.Request.RemoteEndPoint.Address + "\n");
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			_listener.Close();
		}
	}
}
