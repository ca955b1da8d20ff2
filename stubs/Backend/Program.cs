// Stands in for the game's server (storeEmail) on 127.0.0.1; port from the first argument, else BACKEND_PORT, else 8080.
using System;
using System.Threading;

internal static class Program
{
	private static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("BACKEND_PORT");
		BackendServer server = new BackendServer();
		server.Start(string.IsNullOrEmpty(port) ? 8080 : int.Parse(port));
		Console.WriteLine("[Backend] listening on http://127.0.0.1:" + server.Port + "/");
		Thread.Sleep(Timeout.Infinite);
	}
}
