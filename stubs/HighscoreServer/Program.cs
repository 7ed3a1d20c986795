// Stand-in for the game's highscore server (PHP scripts on a MySQL database in production): answers
// the three requests src/Highscore.cs makes, with the entries kept in memory.
//   dotnet run --project stubs/HighscoreServer -- PORT [CRYPT_KEY]
// The player reaches it through http_proxy=http://127.0.0.1:PORT, so the requests carry the URLs
// as the client writes them; only the path's last part counts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

public static class Program
{
	private class Entry { public string id, name; public int score, lvl; }

	// Best first; among equal scores the earlier entry stays ahead.
	private static readonly List<Entry> entries = new List<Entry>();
	private static string key = "YOUR_CRYPT_KEY";

	public static int Main(string[] args)
	{
		if (args.Length < 1) { Console.Error.WriteLine("usage: HighscoreServer PORT [CRYPT_KEY]"); return 2; }
		if (args.Length > 1) key = args[1];
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + args[0] + "/");
		listener.Start();
		Console.WriteLine("highscore server on port " + args[0]);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			int status = 200;
			string answer;
			try { answer = Answer(context.Request); }
			catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is IndexOutOfRangeException)
			{
				status = 400;
				answer = "bad request: " + ex.Message;
			}
			if (answer == null) { status = 404; answer = "not found"; }
			Console.WriteLine(status + " " + context.Request.Url.PathAndQuery);
			byte[] body = Encoding.UTF8.GetBytes(answer);
			context.Response.StatusCode = status;
			context.Response.ContentType = "text/plain; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	private static string Answer(HttpListenerRequest request)
	{
		switch (request.Url.Segments.Last())
		{
			case "sethighscore.php": return Set(request.QueryString["data"]);
			case "gethighscore.php": return Get();
			case "pullRequest.php": return Ranking(int.Parse(request.QueryString["s"] ?? ""));
			default: return null;
		}
	}

	// data: the RC4 string (base64), two hex digits a character; it holds 0, id, name, points, level.
	private static string Set(string data)
	{
		if (data == null || data.Length % 2 != 0) throw new FormatException("data is not hex");
		StringBuilder base64 = new StringBuilder();
		for (int i = 0; i < data.Length; i += 2) base64.Append((char)Convert.ToInt32(data.Substring(i, 2), 16));
		string[] fields = RC4.Decrypt(key, base64.ToString()).Split('\n');
		if (fields.Length != 5 || fields[0] != "0") throw new FormatException("data does not hold 0, id, name, points, level");
		Entry entry = new Entry { id = fields[1], name = fields[2], score = int.Parse(fields[3]), lvl = int.Parse(fields[4]) };
		int place = entries.Count(e => e.score >= entry.score);
		entries.Insert(place, entry);
		return (place + 1).ToString();
	}

	// name\rscore\n per entry, best first, at most 100.
	private static string Get()
	{
		StringBuilder text = new StringBuilder();
		foreach (Entry e in entries.Take(100)) text.Append(e.name).Append('\r').Append(e.score).Append('\n');
		return text.ToString();
	}

	// "score rank " for each of the ten best entries, lowest score first, then the place the sent
	// score would take and the number of entries.
	private static string Ranking(int score)
	{
		StringBuilder text = new StringBuilder();
		for (int rank = Math.Min(10, entries.Count); rank >= 1; rank--) text.Append(entries[rank - 1].score).Append(' ').Append(rank).Append(' ');
		return text.Append(entries.Count(e => e.score >= score) + 1).Append(' ').Append(entries.Count).ToString();
	}
}
