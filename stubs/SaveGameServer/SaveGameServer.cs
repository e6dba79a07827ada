// Stand-in for the studio's save-game web server (saveGames.php): keeps one save game per device and app, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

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
	private WebApplication m_app;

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
	/// Listens on a free port of 127.0.0.1 and returns it. Any host and path is answered, so
	/// requests sent through a proxy setting reach it.
	/// </summary>
	public int Start()
	{
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.ClearProviders();
		m_app = builder.Build();
		m_app.Urls.Add("http://127.0.0.1:0");
		m_app.Run(async context =>
		{
			string d = context.Request.HasFormContentType ? (string)(await context.Request.ReadFormAsync())["d"] : null;
			string answer = Answer(d);
			if (answer == null)
			{
				context.Response.StatusCode = 400;
				answer = "bad request";
			}
			await context.Response.WriteAsync(answer);
		});
		m_app.StartAsync().GetAwaiter().GetResult();
		return new Uri(m_app.Urls.First()).Port;
	}

	public void Stop()
	{
		m_app.StopAsync().GetAwaiter().GetResult();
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
}
