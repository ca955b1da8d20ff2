// Stand-in for the game's server: answers storeEmail in BSON on 127.0.0.1, keeping the addresses in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

public class BackendServer
{
	private HttpListener listener;
	private HashSet<string> emails = new HashSet<string>();

	public int Port { get; private set; }

	/// <summary>
	/// Listens on http://127.0.0.1:port/; port 0 takes a free one.
	/// </summary>
	public void Start(int port)
	{
		if(port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Port = port;
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop()
	{
		listener.Close();
	}

	private async Task Serve()
	{
		while(true)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch(Exception)
			{
				return; // stopped
			}
			Answer(context);
		}
	}

	private void Answer(HttpListenerContext context)
	{
		Dictionary<string, object> answer = new Dictionary<string, object>();
		if(context.Request.Url.AbsolutePath == "/storeEmail")
		{
			string email = context.Request.QueryString["email"];
			if(string.IsNullOrEmpty(email))
			{
				answer["status"] = 400;
			}
			else
			{
				answer["status"] = emails.Add(email) ? 200 : 601;
				answer["session"] = Guid.NewGuid().ToString("N");
			}
		}
		else
		{
			answer["status"] = 404;
		}
		Console.WriteLine("[Backend] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + answer["status"]);

		MemoryStream body = new MemoryStream();
		using(BsonWriter writer = new BsonWriter(body))
		{
			new JsonSerializer().Serialize(writer, answer);
		}
		byte[] bytes = body.ToArray();
		context.Response.ContentType = "application/bson";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
