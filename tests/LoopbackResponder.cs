using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Answers every HTTP request on a loopback port with one status and body; used as the proxy. Given a
/// host, it also opens CONNECT tunnels and answers inside them over TLS with a certificate for that host.
/// </summary>
public sealed class LoopbackResponder : IDisposable
{
	private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	public readonly List<string> Requests = new List<string>();
	public readonly X509Certificate2 Certificate;

	public LoopbackResponder(int status, string body, string tlsHost = null)
	{
		if(tlsHost != null)
		{
			var request = new CertificateRequest("CN=" + tlsHost, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
			var names = new SubjectAlternativeNameBuilder();
			names.AddDnsName(tlsHost);
			request.CertificateExtensions.Add(names.Build());
			Certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
		}
		_listener.Start();
		Task.Run(async () =>
		{
			while(true)
			{
				using TcpClient client = await _listener.AcceptTcpClientAsync();
				Stream stream = client.GetStream();
				string line = ReadHead(stream);
				if(Certificate != null && line.StartsWith("CONNECT "))
				{
					await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
					var tls = new SslStream(stream);
					await tls.AuthenticateAsServerAsync(Certificate);
					stream = tls;
					ReadHead(stream);
				}
				byte[] content = Encoding.UTF8.GetBytes(body);
				byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
				await stream.WriteAsync(head);
				await stream.WriteAsync(content);
				await stream.FlushAsync();
				stream.Dispose();
			}
		});
	}

	/// <summary>Reads a request's head byte by byte, so nothing after it is taken; keeps its first line.</summary>
	private string ReadHead(Stream stream)
	{
		var head = new StringBuilder();
		while(!head.ToString().EndsWith("\r\n\r\n"))
		{
			int b = stream.ReadByte();
			if(b < 0) break;
			head.Append((char)b);
		}
		string line = head.ToString().Split("\r\n")[0];
		lock(Requests) Requests.Add(line);
		return line;
	}

	public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; } }

	public void Dispose() { _listener.Stop(); }
}
