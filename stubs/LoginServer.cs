// Stand-in for the game's login server (register.php and login.php) and the host of its data file:
// a game's server is not rebuilt. It listens on 127.0.0.1 only, keeps accounts in a file and
// answers a refusal with an HTTP error status that carries the reason.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class LoginServer : IDisposable
{
	public const string DataFile = "data.obb";
	readonly HttpListener listener = new HttpListener();
	readonly string accountsPath;
	readonly object gate = new object();
	public string Address { get; }

	/// <summary>Starts on a free loopback port; accounts live in the given file.</summary>
	public LoginServer(string accountsFile)
	{
		accountsPath = accountsFile;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Address = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Address + "/");
		listener.Start();
		Task.Run(Serve);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext c;
			try { c = await listener.GetContextAsync(); } catch { return; }
			try { Answer(c); } catch (Exception e) { Reply(c, 500, e.Message); }
		}
	}

	void Answer(HttpListenerContext c)
	{
		var path = c.Request.Url.AbsolutePath.TrimStart('/');
		if (path == DataFile) { Reply(c, 200, "", new byte[4096]); return; }
		var form = new StreamReader(c.Request.InputStream).ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries)
			.Select(p => p.Split('=', 2)).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
		string Field(string name) => form.TryGetValue(name, out var v) ? v : "";
		string user = Field("user_login"), pass = Field("user_pass");
		if (path != "register.php" && path != "login.php") { Reply(c, 404, "Not found"); return; }
		bool register = path == "register.php";
		if (user == "" || pass == "" || (register && Field("user_email") == "")) { Reply(c, 400, "Missing field"); return; }
		lock (gate)
		{
			var accounts = File.Exists(accountsPath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(accountsPath)) : new Dictionary<string, string[]>();
			if (register)
			{
				if (accounts.ContainsKey(user)) { Reply(c, 409, "Username already taken"); return; }
				accounts[user] = new[] { Field("user_email"), Hash(user, pass) };
				File.WriteAllText(accountsPath, JsonSerializer.Serialize(accounts));
				Reply(c, 200, "Registration successful");
			}
			else if (accounts.TryGetValue(user, out var a) && a[1] == Hash(user, pass)) Reply(c, 200, "Login successful");
			else Reply(c, 401, "Wrong username or password");
		}
	}

	static string Hash(string user, string pass) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(user + "\n" + pass)));

	static void Reply(HttpListenerContext c, int status, string reason, byte[] body = null)
	{
		c.Response.StatusCode = status;
		if (reason != "") c.Response.StatusDescription = reason;
		body ??= Encoding.UTF8.GetBytes(reason);
		c.Response.ContentLength64 = body.Length;
		c.Response.OutputStream.Write(body, 0, body.Length);
		c.Response.Close();
	}

	public void Dispose() => listener.Close();
}
