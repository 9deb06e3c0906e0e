// Stand-in for tests and tries: a mail server on 127.0.0.1 port 25, handed on to the SmtpServer
// package, that offers STARTTLS, requires log-in with the one user it is given and writes each
// message it receives as a .eml file into its folder.
using System;
using System.Buffers;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace StandIns
{
	public sealed class SmtpStandIn : IDisposable
	{
		private const string Subject = "CN=localhost, O=IP Informer stand-in";

		private readonly CancellationTokenSource _stop = new CancellationTokenSource();

		public SmtpStandIn(string folder, string userName, string password)
		{
			ISmtpServerOptions options = new SmtpServerOptionsBuilder()
				.ServerName("localhost")
				.Endpoint(endpoint => endpoint.Endpoint(new IPEndPoint(IPAddress.Loopback, 25))
					.Certificate(CreateTrustedCertificate()).AuthenticationRequired().AllowUnsecureAuthentication(false))
				.Build();
			ServiceProvider services = new ServiceProvider();
			services.Add(new FolderMessageStore(Directory.CreateDirectory(folder).FullName));
			services.Add(new DelegatingUserAuthenticator((user, pass) => user == userName && pass == password));
			new SmtpServer.SmtpServer(options, services).StartAsync(_stop.Token);
		}

		public void Dispose()
		{
			_stop.Cancel();
		}

		/// <summary>
		/// Creates a self-signed certificate for CN=localhost and trusts it in the current user's root store.
		/// </summary>
		private static X509Certificate2 CreateTrustedCertificate()
		{
			CertificateRequest request = new CertificateRequest(Subject, RSA.Create(2048),
				HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
			using (X509Store store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
			{
				store.Open(OpenFlags.ReadWrite);
				// A chain check fails now and then while several roots bear one name, so earlier
				// stand-ins' certificates go first.
				store.RemoveRange(store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, Subject, false));
				store.Add(certificate);
			}
			return certificate;
		}

		/// <summary>
		/// Writes each message into the folder. It is no part of SmtpStandIn, since the server disposes of
		/// its message store after each session.
		/// </summary>
		private sealed class FolderMessageStore : MessageStore
		{
			private readonly string _folder;

			public FolderMessageStore(string folder)
			{
				_folder = folder;
			}

			public override async Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction,
				ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
			{
				// Written aside first, so that a reader of the folder never sees half a message.
				string name = Path.Combine(_folder, Guid.NewGuid().ToString());
				await File.WriteAllBytesAsync(name + ".tmp", buffer.ToArray(), cancellationToken);
				File.Move(name + ".tmp", name + ".eml");
				return SmtpResponse.Ok;
			}
		}
	}
}
