// Stand-in for the game's own server (host gamecenter.example): the ad-network settings
// (birthdaygift/adnetworks.php) and the top list (birthdaygift/toplist.php), kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Servers
{
	public sealed class GameCenterServer : LocalServer
	{
		sealed record Entry(string Board, string Name, double Score, string ScoreText, string Lang, string DeviceId);

		readonly Dictionary<string, string> adNetworks;
		readonly List<Entry> entries = new List<Entry>(); // in the order they came

		public GameCenterServer(string primary, string secondary, int dailyView)
		{
			adNetworks = new Dictionary<string, string> {
				["primary"] = primary, ["secondary"] = secondary,
				["dailyView"] = dailyView.ToString(CultureInfo.InvariantCulture) };
		}

		protected override Reply Handle(string method, string path, Dictionary<string, string> fields)
		{
			if (method == "GET" && path == "/birthdaygift/adnetworks.php")
				return Json(adNetworks);
			if (path != "/birthdaygift/toplist.php")
				return Text("", 404);
			string board = fields.GetValueOrDefault("board", "");
			string lang = fields.GetValueOrDefault("lang", "");
			if (method == "POST")
			{
				string text = fields.GetValueOrDefault("score", "");
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double score) || !double.IsFinite(score))
					return Text("bad score", 400);
				lock (gate)
					entries.Add(new Entry(board, fields.GetValueOrDefault("name", ""), score, text, lang, fields.GetValueOrDefault("device_id", "")));
				return Text("ok");
			}
			if (method != "GET")
				return Text("", 404);
			int.TryParse(fields.GetValueOrDefault("offset", "0"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int offset);
			offset = Math.Max(0, offset);
			bool local = fields.GetValueOrDefault("scope", "") == "Local";
			List<Entry> ordered;
			lock (gate)
				ordered = entries.Where(e => e.Board == board && (!local || e.Lang == lang))
					.OrderByDescending(e => e.Score).ToList(); // stable: ties keep the earlier first
			return Json(ordered.Skip(offset).Take(10).Select((e, i) => new Dictionary<string, string> {
				["rank"] = (offset + i + 1).ToString(CultureInfo.InvariantCulture), ["name"] = e.Name, ["score"] = e.ScoreText }).ToList());
		}
	}
}
