// Stand-in for the studio's save-game web server (saveGames.php): keeps one save game per device and app, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Answers the game's form posts. The form field "d" is "udid,appid,op[,data]": op 0 registers the
/// device, op 2 keeps the data (everything after the third comma) for that device and app, op 1
/// answers "savegame=" and the kept data. Requests may come through a proxy setting, so any host
/// and path is accepted. With a data file the kept saves outlive the run.
/// </summary>
public class SaveGameServer
{
	private string m_dataFile;
	private Dictionary<string, string> m_saves = new Dictionary<string, string>();
	private TcpListener m_listener;

	public SaveGameServer(string dataFile = null)
	{
		m_dataFile = dataFile;
		if (m_dataFile != null && File.Exists(m_dataFile))
		{
			// One save a line, in the form's own order: udid,appid,data
			foreach (string line in File.ReadAllLines(m_dataFile))
			{
				string[] parts = line.Split(',', 3);
				if (parts.Length == 3)
				{
					m_saves[parts[0] + "," + parts[1]] = parts[2];
				}
			}
		}
	}

	/// <summary>
	/// Listens on 127.0.0.1 and returns the bound port; port 0 picks a free one.
	/// </summary>
	public int Start(int port = 0)
	{
		m_listener = new TcpListener(IPAddress.Loopback, port);
		m_listener.Start();
		Task.Run(AcceptLoop);
		return ((IPEndPoint)m_listener.LocalEndpoint).Port;
	}

	public void Stop()
	{
		m_listener.Stop();
	}

	private async Task AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await m_listener.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return; // stopped
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	/// <summary>
	/// One request a connection: reads the headers and the body, answers, closes.
	/// </summary>
	private void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				List<byte> received = new List<byte>();
				byte[] buffer = new byte[4096];
				int headerEnd = -1;
				while (headerEnd < 0)
				{
					int n = stream.Read(buffer, 0, buffer.Length);
					if (n <= 0)
					{
						return;
					}
					received.AddRange(new ArraySegment<byte>(buffer, 0, n));
					headerEnd = IndexOfHeaderEnd(received);
				}

				string[] headerLines = Encoding.ASCII.GetString(received.GetRange(0, headerEnd).ToArray()).Split("\r\n");
				int contentLength = 0;
				foreach (string header in headerLines)
				{
					int colon = header.IndexOf(':');
					if (colon < 0)
					{
						continue;
					}
					string name = header.Substring(0, colon).Trim().ToLowerInvariant();
					string value = header.Substring(colon + 1).Trim();
					if (name == "content-length")
					{
						contentLength = int.Parse(value);
					}
				}

				int bodyStart = headerEnd + 4;
				while (received.Count - bodyStart < contentLength)
				{
					int n = stream.Read(buffer, 0, buffer.Length);
					if (n <= 0)
					{
						break;
					}
					received.AddRange(new ArraySegment<byte>(buffer, 0, n));
				}
				string body = Encoding.UTF8.GetString(received.GetRange(bodyStart, received.Count - bodyStart).ToArray());

				string status = "200 OK";
				string answer = Answer(GetFormField(body, "d"));
				if (answer == null)
				{
					status = "400 Bad Request";
					answer = "bad request";
				}
				byte[] answerBytes = Encoding.UTF8.GetBytes(answer);
				string head = "HTTP/1.1 " + status + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + answerBytes.Length + "\r\nConnection: close\r\n\r\n";
				byte[] headBytes = Encoding.ASCII.GetBytes(head);
				stream.Write(headBytes, 0, headBytes.Length);
				stream.Write(answerBytes, 0, answerBytes.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("SaveGameServer: request failed: " + e.Message);
			}
		}
	}

	/// <summary>
	/// The answer to a "d" field, or null when it is not udid,appid,op[,data].
	/// </summary>
	private string Answer(string d)
	{
		if (d == null)
		{
			return null;
		}
		string[] parts = d.Split(',', 4);
		if (parts.Length < 3)
		{
			return null;
		}
		string device = parts[0] + "," + parts[1];

		lock (m_saves)
		{
			switch (parts[2])
			{
			case "0":
				Console.WriteLine("SaveGameServer: registered device " + parts[0] + " for " + parts[1]);
				return "OK";
			case "1":
				string data;
				if (m_saves.TryGetValue(device, out data))
				{
					Console.WriteLine("SaveGameServer: sent the save game of " + parts[0] + " for " + parts[1]);
					return "savegame=" + data;
				}
				Console.WriteLine("SaveGameServer: no save game kept for " + parts[0] + " for " + parts[1]);
				return "nothing";
			case "2":
				m_saves[device] = parts.Length == 4 ? parts[3] : "";
				Console.WriteLine("SaveGameServer: kept the save game of " + parts[0] + " for " + parts[1]);
				WriteDataFile();
				return "OK";
			default:
				return null;
			}
		}
	}

	private void WriteDataFile()
	{
		if (m_dataFile == null)
		{
			return;
		}
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> save in m_saves)
		{
			lines.Add(save.Key + "," + save.Value);
		}
		File.WriteAllLines(m_dataFile, lines);
	}

	private static string GetFormField(string body, string field)
	{
		foreach (string pair in body.Split('&'))
		{
			int equals = pair.IndexOf('=');
			if (equals >= 0 && Unescape(pair.Substring(0, equals)) == field)
			{
				return Unescape(pair.Substring(equals + 1));
			}
		}
		return null;
	}

	private static string Unescape(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	private static int IndexOfHeaderEnd(List<byte> bytes)
	{
		for (int i = 0; i + 3 < bytes.Count; i++)
		{
			if (bytes[i] == '\r' && bytes[i + 1] == '\n' && bytes[i + 2] == '\r' && bytes[i + 3] == '\n')
			{
				return i;
			}
		}
		return -1;
	}
}

/// <summary>
/// Runs the server until killed: --port N (0 or none: a free one), --data FILE (none: in memory).
/// </summary>
internal static class Program
{
	private static void Main(string[] args)
	{
		int port = 0;
		string dataFile = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
			{
				port = int.Parse(args[i + 1]);
			}
			else if (args[i] == "--data")
			{
				dataFile = args[i + 1];
			}
		}

		SaveGameServer server = new SaveGameServer(dataFile);
		port = server.Start(port);
		Console.WriteLine("SaveGameServer listening on 127.0.0.1:" + port);
		Thread.Sleep(Timeout.Infinite);
	}
}
