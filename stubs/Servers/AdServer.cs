// Stand-in for the game's ad server (host ads.example): hands out the house ads given to it, one
// not yet seen per request, records clicks, and serves a blank image for every ad picture.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Servers
{
	public sealed record Ad(string Id, string Text, string Yes, string No, string Link, string Icon, string Banner);

	public sealed class AdServer : LocalServer
	{
		// A 1x1 transparent PNG.
		static readonly byte[] blankPng = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
			0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x60, 0x00, 0x02, 0x00,
			0x00, 0x05, 0x00, 0x01, 0xE9, 0xFA, 0xDC, 0xD8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
			0xAE, 0x42, 0x60, 0x82 };

		readonly List<Ad> ads;
		readonly List<(string AdId, string DeviceId)> clicks = new List<(string AdId, string DeviceId)>();

		public AdServer(IEnumerable<Ad> ads)
		{
			this.ads = new List<Ad>(ads);
		}

		// Clicks in the order they came: the ad id and the device id sent with it.
		public IReadOnlyList<(string AdId, string DeviceId)> Clicks
		{
			get { lock (gate) return clicks.ToArray(); }
		}

		protected override Reply Handle(string method, string path, Dictionary<string, string> fields)
		{
			if (method == "GET" && path.StartsWith("/advertise/img/"))
				return new Reply(200, "image/png", blankPng);
			if (method != "POST" || path != "/advertise/advertise.php")
				return Text("", 404);
			if (fields.TryGetValue("ad_id", out string adId))
			{
				fields.TryGetValue("device_id", out string deviceId);
				lock (gate) clicks.Add((adId, deviceId ?? ""));
				return Text("ok");
			}
			HashSet<string> seen = Seen(fields.GetValueOrDefault("old", ""));
			Ad ad = ads.Find(a => !seen.Contains(a.Id));
			if (ad == null)
				return Text("");
			return Json(new Dictionary<string, string> {
				["id"] = ad.Id, ["text"] = ad.Text, ["yes"] = ad.Yes, ["no"] = ad.No,
				["link"] = ad.Link, ["icon"] = ad.Icon ?? "", ["banner"] = ad.Banner ?? "" });
		}

		// The keys of the "old" JSON object; nothing for an empty or unreadable one.
		static HashSet<string> Seen(string old)
		{
			HashSet<string> seen = new HashSet<string>();
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(old))
					if (doc.RootElement.ValueKind == JsonValueKind.Object)
						foreach (JsonProperty p in doc.RootElement.EnumerateObject())
							seen.Add(p.Name);
			}
			catch (JsonException) { }
			return seen;
		}
	}
}
