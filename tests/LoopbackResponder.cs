using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>Answers every HTTP request on a loopback port with one status and body; used as the proxy.</summary>
public sealed class LoopbackResponder : IDisposable
{
	private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
	public readonly List<string> Requests = new List<string>();

	public LoopbackResponder(int status, string body)
	{
		_listener.Start();
		Task.Run(async () =>
		{
			while(true)
			{
				using TcpClient client = await _listener.AcceptTcpClientAsync();
				using NetworkStream stream = client.GetStream();
				var reader = new StreamReader(stream, Encoding.ASCII);
				string line = reader.ReadLine();
				lock(Requests) Requests.Add(line);
				while(!string.IsNullOrEmpty(reader.ReadLine())) { }
				byte[] content = Encoding.UTF8.GetBytes(body);
				byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} X\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
				await stream.WriteAsync(head);
				await stream.WriteAsync(content);
			}
		});
	}

	public string Url { get { return "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port; } }

	public void Dispose() { _listener.Stop(); }
}
