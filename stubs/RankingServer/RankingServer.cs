// Stand-in for the game's ranking server (not the real one): player_entry.php, player_data.php and
// ranking_data.php on 127.0.0.1 at the port given, each player's best per level kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class RankingServer {
	static readonly Dictionary<string, int[]> best = new Dictionary<string, int[]>();		//プレイヤーごとのeasy, normal, hardの最高点
	static readonly string[] levels = { "easy", "normal", "hard" };

	static void Main(string[] args){
		Start(int.Parse(args[0]));
		Console.WriteLine("ranking server on 127.0.0.1:" + args[0]);
		Thread.Sleep(Timeout.Infinite);
	}

	public static void Start(int port){
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		listener.Start();
		new Thread(() => {
			while (true){
				Answer(listener.GetContext());
			}
		}) { IsBackground = true }.Start();
	}

	static void Answer(HttpListenerContext context){
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string[] field in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&').Select(f => f.Split('=')).Where(f => f.Length == 2)){
			form[WebUtility.UrlDecode(field[0])] = WebUtility.UrlDecode(field[1]);
		}
		object answer = null;
		lock (best){
			switch (context.Request.Url.AbsolutePath){
			//新しいプレイヤーを登録する
			case "/player_entry.php":
				string id = Guid.NewGuid().ToString("N");
				best[id] = new int[3];
				answer = new[] { new { USERID = id } };
				break;
			//最高点を更新して、難易度ごとの順位と点数を返す
			case "/player_data.php":
				if (!best.TryGetValue(form["id"], out int[] mine)){
					best[form["id"]] = mine = new int[3];
				}
				for (int i = 0; i < 3; i++){
					mine[i] = Math.Max(mine[i], int.Parse(form[levels[i]]));
				}
				answer = Enumerable.Range(0, 3).Select(i => new { RANK = (1 + best.Values.Count(b => b[i] > mine[i])).ToString(), SCORE = mine[i].ToString() });
				break;
			//難易度ごとの上位10人（足りなければ0）
			case "/ranking_data.php":
				answer = Enumerable.Range(0, 3).SelectMany(i => best.Values.Select(b => b[i]).OrderByDescending(s => s).Concat(Enumerable.Repeat(0, 10)).Take(10))
					.Select(s => new { SCORE = s.ToString() });
				break;
			}
		}
		context.Response.StatusCode = answer == null ? 404 : 200;
		byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
		context.Response.OutputStream.Write(body);
		context.Response.Close();
	}
}
