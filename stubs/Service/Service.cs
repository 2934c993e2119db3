// Stand-in for the game's web services, which can't be had here: the analytics host's log.php and the
// medals host's PHP endpoints. A plain console program listening on 127.0.0.1 only, reached as the
// HTTP proxy (http_proxy) so that the addresses in the scripts stay as written. Data is kept in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class Service
{
	class Player
	{
		public string Country;
		public int Medals;
	}

	readonly TcpListener listener;
	readonly Dictionary<string, Player> players = new Dictionary<string, Player>();

	public Service(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

	public void Stop() { listener.Stop(); }

	public static void Main(string[] args)
	{
		var service = new Service(args.Length > 0 ? int.Parse(args[0]) : 0);
		Console.WriteLine("[service] listening on 127.0.0.1:" + service.Port);
		Thread.Sleep(Timeout.Infinite);
	}

	void Serve()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = listener.AcceptTcpClient();
			}
			catch (Exception e) when (e is SocketException || e is InvalidOperationException)
			{
				return;
			}
			using (client)
				try
				{
					Handle(client.GetStream());
				}
				catch (Exception e)
				{
					Console.WriteLine("[service] bad request: " + e.Message);
				}
		}
	}

	void Handle(Stream stream)
	{
		var reader = new StreamReader(stream, Encoding.ASCII);
		string target = reader.ReadLine().Split(' ')[1];
		while (!string.IsNullOrEmpty(reader.ReadLine())) { }
		var url = new Uri(new Uri("http://localhost"), target);
		string answer = Answer(url.Segments.Last(), HttpUtility.ParseQueryString(url.Query));
		byte[] body = Encoding.UTF8.GetBytes(answer ?? "Not Found");
		string head = "HTTP/1.1 " + (answer == null ? "404 Not Found" : "200 OK") + "\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(head));
		stream.Write(body);
	}

	/// <summary>What each endpoint answers, in the forms the scripts read; null for an unknown page.</summary>
	string Answer(string page, NameValueCollection query)
	{
		string id = query["id"];
		if (page == "log.php")
		{
			Console.WriteLine("[service] log: " + query["event"] + " | " + query["content"] + " | " + query["deviceID"]);
			return "";
		}
		lock (players)
		{
			players.TryGetValue(id ?? "", out Player player);
			string answer;
			switch (page)
			{
				case "AddNewPlayer.php":
					if (player == null && id != null) players[id] = new Player { Country = query["country"] };
					answer = "";
					break;
				case "CheckPlayerExists.php":
					answer = player == null ? "" : id;
					break;
				case "AddPlayerMedals.php":
					if (player != null && int.TryParse(query["medals"], out int medals)) player.Medals += medals;
					answer = "";
					break;
				case "GetPlayerMedals.php":
					answer = player == null ? "0," : player.Medals + "," + player.Country;
					break;
				case "CountryToplist.php":
					answer = string.Concat(players.Values.GroupBy(p => p.Country).Select(g => (Country: g.Key, Total: g.Sum(p => p.Medals)))
						.OrderByDescending(c => c.Total).Select(c => c.Country + "," + c.Total + "_"));
					break;
				case "PlayerToplist.php":
					answer = string.Concat(players.OrderByDescending(p => p.Value.Medals).Select(p => p.Key + "," + p.Value.Country + "," + p.Value.Medals + "_"));
					break;
				default:
					return null;
			}
			Console.WriteLine("[service] " + page + " " + id + ": " + answer);
			return answer;
		}
	}
}
