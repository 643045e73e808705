// The stand-in for the game server and asset CDN: JSON-RPC at {base}jsonrpc.php, the master data and the
// asset list, with each account's state kept in memory (the first seeded from a JSON file, each new install's
// made from newplayer.json) and changed by each call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		// Paths under the same base as jsonrpc.php, as DefConst.ResetUrlBase derives them: MASTER_JSON_URL and
		// {DLC_BATCH_URL}create_list_json_crc.php, the list of the batch bundles the asset folder holds.
		public const string MasterPath = "staticdata.json";
		public const string AssetListPath = "dlc/batch/android/create_list_json_crc.php";
		const string OnDemandPath = "/dlc/ondemand/android/", BundleSuffix = ".Android.unity3d";
		// A blank 1x1 picture (the client's own gimmic_icon/nullimage.png).
		const string BlankPicture = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";
		const string StoreUrl = "market://details?id=stand.in";

		delegate string Handler(JsonArray data, JsonObject reply);

		// Calls that come before a session exists, so they are not checked against uid/sid.
		static readonly HashSet<string> _noSession = new HashSet<string> {
			"Login/checkMaintenance", "Login/createSession", "Login/create", "Login/transfer", "Transfer/loadFromGoogle",
		};
		// Calls that hand out the master data version, so they are not refused for an old one.
		static readonly HashSet<string> _anyDataVer = new HashSet<string> {
			"Top/index", "Login/login", "Login/createSession", "Login/create", "Login/checkMaintenance", "Login/transfer", "Top/saveTutorial",
		};

		// Codes the client takes as a call done with a notice (PresentScreen): their reply still carries the new state.
		static readonly HashSet<string> _doneWithNotice = new HashSet<string> { "rc_present_item_over_all", "rc_present_item_over_time" };

		HttpListener _http;
		Thread _thread;
		readonly object _lock = new object();
		readonly Dictionary<string, Handler> _handlers = new Dictionary<string, Handler>();
		readonly Random _rnd = new Random(7);
		string _masterText;
		JsonObject _master;
		string _newPlayerText;
		readonly List<JsonObject> _accounts = new List<JsonObject>();
		// The account of the call being answered.
		JsonObject _state;
		// The asset folder (dlc/ beside master.json), laid out as the URLs under dlc/ are.
		string _assetDir;
		// The last reply given to each client (by the uid it sends) and the call it answered (method and request counter).
		readonly Dictionary<string, string[]> _lastReply = new Dictionary<string, string[]>();

		public string BaseUrl { get; private set; }
		public string RpcUrl { get { return BaseUrl + "jsonrpc.php"; } }
		/// <summary>The seeded player's state as the server holds it now; its "maintenance" holds for the whole server.</summary>
		public JsonObject State { get { return _accounts[0]; } }
		/// <summary>Every account, the seeded one first.</summary>
		public IReadOnlyList<JsonObject> Accounts { get { return _accounts; } }
		/// <summary>The store's receipt check, which the stand-in cannot make: every receipt is refused unless a test's own
		/// call sets this, as BillingTestSwitch the billing stand-in's; no start, seed or state field does.</summary>
		public bool ReceiptCheckPasses;

		public static GameServer Start(int port, string seedPath)
		{
			GameServer s = new GameServer();
			string dir = Path.GetDirectoryName(Path.GetFullPath(seedPath));
			s._accounts.Add(JsonNode.Parse(File.ReadAllText(seedPath)).AsObject());
			s._state = s._accounts[0];
			s._masterText = File.ReadAllText(DataFile(dir, "master.json"));
			s._newPlayerText = File.ReadAllText(DataFile(dir, "newplayer.json"));
			s._master = JsonNode.Parse(s._masterText)["result"].AsObject();
			s._assetDir = Directory.Exists(Path.Combine(dir, "dlc")) ? Path.Combine(dir, "dlc") : Path.Combine(AppContext.BaseDirectory, "dlc");
			s.Register();
			s.BaseUrl = "http://127.0.0.1:" + port + "/";
			s._http = new HttpListener();
			s._http.Prefixes.Add(s.BaseUrl);
			s._http.Start();
			s._thread = new Thread(s.Loop) { IsBackground = true, Name = "GameServer" };
			s._thread.Start();
			return s;
		}

		static string DataFile(string dir, string name)
		{
			string file = Path.Combine(dir, name);
			return File.Exists(file) ? file : Path.Combine(AppContext.BaseDirectory, name);
		}

		/// <summary>A new install's account: newplayer.json with its own ids.</summary>
		JsonObject NewAccount(string uuid, string name)
		{
			JsonObject a = JsonNode.Parse(_newPlayerText).AsObject();
			a["uid"] = Guid.NewGuid().ToString();
			a["sid"] = Guid.NewGuid().ToString("N");
			a["uuid"] = uuid;
			a["pc"]["name"] = name;
			a["pc"]["invite_code"] = "INV" + (_accounts.Count + 1).ToString("0000");
			_accounts.Add(a);
			return a;
		}

		public void Stop()
		{
			try { _http.Stop(); _http.Close(); } catch (ObjectDisposedException) { }
			_thread.Join(2000);
		}

		void Loop()
		{
			while (_http.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = _http.GetContext(); }
				catch (HttpListenerException) { return; }
				catch (ObjectDisposedException) { return; }
				catch (InvalidOperationException) { return; }
				try { Serve(ctx); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e); try { ctx.Response.Abort(); } catch (Exception) { } }
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath;
			byte[] bytes;
			int status = 404;
			if (ctx.Request.HttpMethod == "POST" && path.EndsWith("/jsonrpc.php"))
			{
				string req;
				using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) req = r.ReadToEnd();
				int retry;
				int.TryParse(ctx.Request.QueryString["retry"], out retry);
				// A reply lost on the way reaches the client as a gateway error.
				string body = Call(req, retry);
				bytes = body != null ? Encoding.UTF8.GetBytes(body) : null;
				status = body != null ? 200 : 502;
			}
			else if (path.EndsWith("/" + AssetListPath))
				bytes = Encoding.UTF8.GetBytes(AssetList());
			else if (path.EndsWith("/" + MasterPath))
				bytes = Encoding.UTF8.GetBytes(MasterText());
			else
				bytes = Asset(path);
			ctx.Response.StatusCode = bytes != null ? 200 : status;
			if (bytes == null) bytes = Encoding.UTF8.GetBytes(status == 404 ? "not found" : "reply lost");
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		/// <summary>The master data, with the version the state sets (State "dataver") when it sets one.</summary>
		string MasterText()
		{
			if (State["dataver"] == null) return _masterText;
			JsonObject m = JsonNode.Parse(_masterText).AsObject();
			m["result"]["dataver"] = DataVer;
			return m.ToJsonString();
		}

		string DataVer { get { return S(State["dataver"] ?? _master["dataver"]); } }

		/// <summary>The batch bundles in the asset folder (batch/android/NAME.Android.unity3d) as AssetBundleController reads
		/// the list: each one's name, size and version (from its bytes); the release version changes with any of them.</summary>
		string AssetList()
		{
			string dir = Path.Combine(_assetDir, "batch", "android");
			JsonArray contents = new JsonArray();
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*" + BundleSuffix).OrderBy(f => f))
				{
					byte[] b = File.ReadAllBytes(file);
					contents.Add(new JsonObject { ["name"] = Path.GetFileName(file).Replace(BundleSuffix, ""), ["size"] = b.Length, ["version"] = Hash(b) });
				}
			return new JsonObject { ["release_version"] = Hash(Encoding.UTF8.GetBytes(contents.ToJsonString())).ToString(), ["contents"] = contents }.ToJsonString();
		}

		static int Hash(byte[] b) { return BitConverter.ToInt32(System.Security.Cryptography.SHA256.HashData(b), 0) & int.MaxValue; }

		/// <summary>
		/// A file of the asset folder; an on-demand bundle the folder lacks is a blank one: an animation pack
		/// (ondemand/android/name.Android.unity3d, as DownloadManager.OndemandLoad asks for an enemy's) a zip holding the
		/// LWF "name" with no movie in it, a picture (name.D.Android.unity3d, as VGAssetBundleOnDemandLoader.GetTextureLoader
		/// asks for a character's or a banner's) a blank image.
		/// </summary>
		byte[] Asset(string path)
		{
			int at = path.IndexOf("/dlc/");
			if (at < 0) return null;
			string file = Path.Combine(_assetDir, path.Substring(at + 5));
			if (File.Exists(file)) return File.ReadAllBytes(file);
			if (!path.Contains(OnDemandPath) || !path.EndsWith(BundleSuffix)) return null;
			string name = Path.GetFileName(path).Replace(BundleSuffix, "");
			if (!name.Contains(".")) return BlankAnimationPack(name);
			return name.EndsWith(".D") ? Convert.FromBase64String(BlankPicture) : null;
		}

		static byte[] BlankAnimationPack(string name)
		{
			MemoryStream ms = new MemoryStream();
			using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
			using (StreamWriter w = new StreamWriter(zip.CreateEntry(name + ".bytes").Open()))
				w.Write("{\"movies\":{}}");
			return ms.ToArray();
		}

		/// <summary>
		/// Answers one JSON-RPC body: {"id","method","params":[uid, sid, appver, "A"+dataver, counter, data?]}. A retry
		/// (retry above 0) of the call last answered to the same uid with the same counter gets that reply again, not the
		/// call applied twice. Null: the reply is dropped on the way (State "drop_reply" names the method, once).
		/// </summary>
		public string Call(string requestBody, int retry = 0)
		{
			JsonObject req = JsonNode.Parse(requestBody).AsObject();
			string method = (string)req["method"];
			JsonArray ps = req["params"] as JsonArray ?? new JsonArray();
			JsonArray data;
			JsonNode d = ps.Count > 5 ? ps[5] : null;
			if (d is JsonArray) data = (JsonArray)d;
			else { data = new JsonArray(); if (d != null) data.Add(d.DeepClone()); }
			string caller = S(At(ps, 0)) ?? "", call = method + " " + S(At(ps, 4));

			JsonObject reply = new JsonObject();
			string code, text;
			string[] last;
			lock (_lock)
			{
				if (retry > 0 && _lastReply.TryGetValue(caller, out last) && last[0] == call)
				{
					Console.WriteLine("GameServer: " + method + " retried: the same reply");
					return last[1];
				}
				Handler h;
				// A call made before the session finds its account itself (by device id or transfer code).
				_state = _noSession.Contains(method ?? "") ? State : _accounts.FirstOrDefault(a => S(At(ps, 0)) == S(a["uid"]) && S(At(ps, 1)) == S(a["sid"]));
				if (method == null || !_handlers.TryGetValue(method, out h))
					code = "rc_default_network_error";
				else if (I(State["maintenance"]) != 0)
				{
					code = "rc_maintenance";
					reply = new JsonObject { ["message"] = State["maintenance_message"]?.DeepClone() };
				}
				else if (State["min_app_version"] != null && Ver(S(At(ps, 2))) < Ver(S(State["min_app_version"])))
				{
					code = "rc_app_ver_up";
					reply = new JsonObject { ["google_play_store_url"] = StoreUrl };
				}
				else if (_state == null)
					code = "rc_session_broken";
				else if (!_anyDataVer.Contains(method) && S(At(ps, 3)) != "A" + DataVer)
					code = "rc_data_ver_up";
				else
				{
					try { code = h(data, reply) ?? "rc_normal"; }
					catch (Exception e) { Console.Error.WriteLine("GameServer: " + method + ": " + e.Message); code = "rc_default_network_error"; }
					if (code != "rc_normal" && !_doneWithNotice.Contains(code)) reply = new JsonObject();
				}
				reply["result_code"] = code;
				reply["current_time"] = Now();
				text = new JsonObject { ["id"] = req["id"]?.DeepClone(), ["result"] = reply, ["error"] = null }.ToJsonString();
				_lastReply[caller] = new[] { call, text };
				if (method != null && S(State["drop_reply"]) == method)
				{
					State.Remove("drop_reply");
					text = null;
				}
			}
			Console.WriteLine("GameServer: " + method + " " + code + (text == null ? " (reply dropped)" : ""));
			return text;
		}

		static Version Ver(string s) { Version v; return Version.TryParse(s, out v) ? v : new Version(0, 0); }

		// ---------- small helpers ----------

		static JsonNode At(JsonArray a, int i) { return a != null && i < a.Count ? a[i] : null; }

		static int I(JsonNode n)
		{
			if (n == null) return 0;
			JsonValue v = n.AsValue();
			string s;
			if (v.TryGetValue(out s)) { int r; return int.TryParse(s, out r) ? r : 0; }
			bool b;
			if (v.TryGetValue(out b)) return b ? 1 : 0;
			double dv;
			if (v.TryGetValue(out dv)) return (int)dv;
			return v.GetValue<int>();
		}

		static string S(JsonNode n)
		{
			if (n == null) return null;
			string s;
			if (n.AsValue().TryGetValue(out s)) return s;
			return n.ToJsonString();
		}

		static int Now() { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		static JsonArray Arr(IEnumerable<JsonNode> nodes) { return new JsonArray(nodes.Select(n => n?.DeepClone()).ToArray()); }

		static JsonArray Ints(IEnumerable<int> v) { return new JsonArray(v.Select(x => (JsonNode)x).ToArray()); }

		static JsonArray Strs(IEnumerable<string> v) { return new JsonArray(v.Select(x => (JsonNode)x).ToArray()); }

		JsonObject Pc { get { return _state["pc"].AsObject(); } }

		JsonArray List(string key)
		{
			if (!(_state[key] is JsonArray)) _state[key] = new JsonArray();
			return _state[key].AsArray();
		}

		int NextId(string kind)
		{
			JsonObject ids = _state["next_id"] as JsonObject;
			if (ids == null) { ids = new JsonObject(); _state["next_id"] = ids; }
			int n = ids[kind] == null ? 1 : I(ids[kind]);
			ids[kind] = n + 1;
			return n;
		}

		/// <summary>The master row of a table by ID (int or string).</summary>
		JsonObject Row(string table, object id)
		{
			JsonArray rows = _master[table] as JsonArray;
			if (rows == null) return null;
			string key = id.ToString();
			foreach (JsonNode r in rows)
				if (S(r["ID"]) == key) return r.AsObject();
			return null;
		}

		IEnumerable<JsonObject> Rows(string table)
		{
			JsonArray rows = _master[table] as JsonArray;
			return rows == null ? Enumerable.Empty<JsonObject>() : rows.Select(r => r.AsObject());
		}

		static JsonObject Find(JsonArray list, string key, int value)
		{
			foreach (JsonNode n in list)
				if (n != null && I(n[key]) == value) return n.AsObject();
			return null;
		}

		static JsonObject FindS(JsonArray list, string key, string value)
		{
			foreach (JsonNode n in list)
				if (n != null && S(n[key]) == value) return n.AsObject();
			return null;
		}

		// ---------- goods: "itN" items (crystals, coins, orbs, friend points are items too), "wpN" weapons, "chN" breakers ----------

		static int IdOf(string goods) { int r; return goods != null && goods.Length > 2 && int.TryParse(goods.Substring(2), out r) ? r : 0; }

		int ItemType(int id) { JsonObject r = Row("sd_item", id); return r == null ? 0 : I(r["type"]); }

		int ItemCount(int id)
		{
			switch (ItemType(id))
			{
			case 1: return I(Pc["real_money_point_cost"]);
			case 2: return I(Pc["real_money_point_free"]);
			case 3: return I(Pc["coin"]);
			case 4: return I(Pc["shop_point"]);
			case 14: return I(Pc["friendship_point"]);
			case 17: return I(Pc["shuffle_ticket_num"]);
			}
			JsonObject items = _state["item"].AsObject();
			return items[id.ToString()] == null ? 0 : I(items[id.ToString()]);
		}

		int Crystals { get { return I(Pc["real_money_point_free"]) + I(Pc["real_money_point_cost"]); } }

		void AddPc(string field, int n) { Pc[field] = I(Pc[field]) + n; }

		void AddItem(int id, int n)
		{
			switch (ItemType(id))
			{
			case 1: AddPc("real_money_point_cost", n); AddPc("real_money_point", n); return;
			case 2: AddPc("real_money_point_free", n); AddPc("real_money_point", n); return;
			case 3: AddPc("coin", n); return;
			case 4: AddPc("shop_point", n); return;
			case 14: AddPc("friendship_point", n); return;
			case 17: AddPc("shuffle_ticket_num", n); return;
			}
			JsonObject items = _state["item"].AsObject();
			int now = ItemCount(id) + n;
			items[id.ToString()] = now;
			if (n > 0) Book("material", id);
		}

		/// <summary>Takes crystals, free ones first.</summary>
		bool TakeCrystals(int n)
		{
			if (Crystals < n) return false;
			int free = Math.Min(n, I(Pc["real_money_point_free"]));
			AddPc("real_money_point_free", -free);
			AddPc("real_money_point_cost", -(n - free));
			AddPc("real_money_point", -n);
			return true;
		}

		bool Has(string goods, int n)
		{
			if (goods.StartsWith("it")) return ItemCount(IdOf(goods)) >= n;
			return false;
		}

		/// <summary>Takes an item, or returns false and takes nothing.</summary>
		bool Take(string goods, int n)
		{
			if (!Has(goods, n)) return false;
			int id = IdOf(goods);
			int t = ItemType(id);
			if (t == 1 || t == 2) return TakeCrystals(n);
			AddItem(id, -n);
			return true;
		}

		/// <summary>Whether n more of the goods fit the player's box, counted as the client counts it: breakers against
		/// chara_num_max, weapons against weapon_num_max, the items of its item list (dd_DataPool.GetTotalItemNum) against
		/// material_num_max.</summary>
		bool Fits(string goods, int n)
		{
			if (goods.StartsWith("ch")) return List("chara").Count + n <= I(Pc["chara_num_max"]);
			if (goods.StartsWith("wp")) return List("weapon").Count + n <= I(Pc["weapon_num_max"]);
			int[] counted = { 5, 6, 7, 8, 9, 50, 60, 70, 80, 100, 101, 102, 103, 104, 105 };
			Func<JsonObject, bool> listed = r => counted.Contains(I(r["type"])) && I(r["knapsack"]) != 0;
			JsonObject row = Row("sd_item", IdOf(goods));
			return row == null || !listed(row) || Rows("sd_item").Where(listed).Sum(r => ItemCount(I(r["ID"]))) + n <= I(Pc["material_num_max"]);
		}

		/// <summary>Gives goods to the player; new weapons and breakers get fresh instance ids.</summary>
		void Give(string goods, int n, JsonObject reply)
		{
			int id = IdOf(goods);
			if (goods.StartsWith("it")) AddItem(id, n);
			else if (goods.StartsWith("wp")) for (int i = 0; i < n; i++) NewWeapon(id);
			else if (goods.StartsWith("ch")) for (int i = 0; i < n; i++) NewChara(id, 1);
		}

		JsonObject NewWeapon(int weaponId)
		{
			JsonObject w = new JsonObject { ["id"] = NextId("weapon"), ["weapon_id"] = weaponId, ["fav"] = 0, ["broken"] = 0 };
			List("weapon").Add(w);
			Book("weapon", weaponId);
			return w;
		}

		JsonObject NewChara(int charaId, int level)
		{
			JsonObject c = new JsonObject { ["id"] = NextId("chara"), ["chara_id"] = charaId, ["level"] = level, ["exp"] = 0, ["awake"] = 0, ["equip"] = new JsonArray(),
				["fav"] = 0, ["type"] = 1, ["immutable"] = 0, ["m_hp"] = 0, ["m_atk"] = 0, ["m_def"] = 0, ["m_spd"] = 0 };
			CharaStats(c);
			List("chara").Add(c);
			Book("chara", charaId);
			return c;
		}

		/// <summary>
		/// The client's stats at the level (DataCharacter.CalcParamsWithRune: a straight line from the master's def_
		/// values at level 1 to its max_ values at max_lvlimit, times the type's correction in thousandths, plus the
		/// runes' m_ growth), plus the def_ values of the equipped weapons.
		/// </summary>
		void CharaStats(JsonObject c)
		{
			JsonObject sd = Row("sd_chara", I(c["chara_id"]));
			if (sd == null) return;
			int lv = I(c["level"]), top = I(sd["max_lvlimit"]);
			JsonObject type = Row("sd_charatype", I(c["type"]));
			List<JsonObject> weapons = ((c["equip"] as JsonArray) ?? new JsonArray()).Select(w => Find(List("weapon"), "id", I(w)))
				.Where(w => w != null).Select(w => Row("sd_weapon", I(w["weapon_id"]))).Where(w => w != null).ToList();
			foreach (string st in new[] { "hp", "atk", "def", "mag", "res", "spd" })
			{
				int a = I(sd["def_" + st]), b = I(sd["max_" + st]);
				int v = top <= 1 ? a : (a * (top - lv) + b * (lv - 1)) / (top - 1);
				if (type?["correction_" + st] != null) v = v * I(type["correction_" + st]) / 1000;
				c[st] = v + I(c["m_" + st]) + weapons.Sum(w => I(w["def_" + st]));
			}
		}

		int LevelFor(string table, int exp, int cap)
		{
			int lv = 1;
			foreach (JsonObject r in Rows(table))
				if (I(r["exp"]) <= exp) lv = Math.Max(lv, I(r["ID"]));
			return Math.Min(lv, cap);
		}

		/// <summary>
		/// The client's rule (dd_DataPool.GetCharaExpToLevel): the level is the ID of the last row whose exp the
		/// character has reached (1 below the first row, the cap past the last), at most the cap.
		/// </summary>
		int CharaLevel(int exp, int cap)
		{
			List<JsonObject> rows = Rows("sd_expchara").ToList();
			int i = rows.FindIndex(r => I(r["exp"]) > exp);
			return Math.Min(i < 0 ? cap : i == 0 ? 1 : I(rows[i - 1]["ID"]), cap);
		}

		void GiveCharaExp(JsonObject c, int exp)
		{
			JsonObject sd = Row("sd_chara", I(c["chara_id"]));
			int cap = sd == null ? 99 : Math.Min(99, I(sd["def_lvlimit"]) + I(c["awake"]) * I(sd["up_lvlimit"]));
			c["exp"] = I(c["exp"]) + exp;
			c["level"] = CharaLevel(I(c["exp"]), cap);
			CharaStats(c);
		}

		void GivePlayerExp(int exp)
		{
			AddPc("exp", exp);
			int lv = LevelFor("sd_expplayer", I(Pc["exp"]), 99);
			int old = I(Pc["level"]);
			if (lv > old)
			{
				Pc["level"] = lv;
				// A level up fills AP.
				Pc["ap_time"] = Now() - 300 * I(Pc["ap_max"]);
				Progress(3, 0, lv - old);
			}
		}

		/// <summary>The ids (zukan numbers) the player has ever owned, for card_flag, weapon_flag and material_flag.</summary>
		void Book(string kind, int id)
		{
			JsonObject book = _state["book"] as JsonObject;
			if (book == null) { book = new JsonObject(); _state["book"] = book; }
			JsonArray l = book[kind] as JsonArray;
			if (l == null) { l = new JsonArray(); book[kind] = l; }
			if (!l.Any(n => I(n) == id)) l.Add(id);
		}

		string Flags(string kind, string table)
		{
			JsonArray l = (_state["book"] as JsonObject)?[kind] as JsonArray;
			List<int> nums = new List<int>();
			if (l != null)
				foreach (JsonNode n in l) { JsonObject r = Row(table, I(n)); if (r != null && I(r["zukan"]) > 0) nums.Add(I(r["zukan"])); }
			int len = (nums.Count == 0 ? 0 : nums.Max() / 4 + 1) + 1;
			int[] digits = new int[len];
			foreach (int z in nums) digits[z / 4] |= 1 << (z % 4);
			return string.Concat(digits.Select(x => x.ToString("x")));
		}

		// ---------- AP: (now - ap_time) / 300 up to ap_max ----------

		int Ap() { return Math.Min(I(Pc["ap_max"]), Math.Max(0, (Now() - I(Pc["ap_time"])) / 300)); }

		bool TakeAp(int n)
		{
			int ap = Ap();
			if (ap < n) return false;
			Pc["ap_time"] = Now() - 300 * (ap - n);
			return true;
		}

		// ---------- replies ----------

		void PutPc(JsonObject reply)
		{
			Pc["friend_request_num"] = List("friend_request").Count;
			reply["pc"] = Pc.DeepClone();
		}

		void PutItems(JsonObject reply)
		{
			int max = Rows("sd_item").Max(r => I(r["ID"]));
			int[] a = new int[max + 1];
			foreach (var kv in _state["item"].AsObject())
			{
				int id = int.Parse(kv.Key);
				if (id <= max && ItemType(id) > 4 && ItemType(id) != 14) a[id] = I(kv.Value);
			}
			reply["item"] = Ints(a);
		}

		void PutCharas(JsonObject reply) { reply["chara"] = List("chara").DeepClone(); }

		void PutWeapons(JsonObject reply) { reply["weapon"] = List("weapon").DeepClone(); }

		void PutDecks(JsonObject reply)
		{
			reply["deck"] = List("deck").DeepClone();
			reply["arenadeck"] = List("arenadeck").DeepClone();
		}

		void PutMypage(JsonObject reply)
		{
			reply["mypage"] = new JsonObject {
				["friend_request"] = List("friend_request").Count,
				["present_received"] = List("present").Count,
				["mission_available"] = MissionList().Count(m => I(m["achieved"]) == 1 && I(m["hidden"]) == 0),
				["login_bonus_available"] = S(_state["login_bonus_day"]) == Today() ? 0 : 1,
			};
		}

		static string Today() { return DateTime.UtcNow.ToString("yyyy-MM-dd"); }

		/// <summary>Removes breakers by instance id: from the list, the decks and their weapons; reply gets chara_deleted.</summary>
		void DeleteCharas(IEnumerable<int> ids, JsonObject reply)
		{
			List<int> gone = new List<int>();
			foreach (int id in ids)
			{
				JsonObject c = Find(List("chara"), "id", id);
				if (c == null) continue;
				List("chara").Remove(c);
				gone.Add(id);
			}
			foreach (string dk in new[] { "deck", "arenadeck" })
				foreach (JsonNode deck in List(dk))
				{
					JsonArray slots = deck["deck"].AsArray();
					for (int i = 0; i < slots.Count; i++)
						if (gone.Contains(I(slots[i]))) slots[i] = 0;
				}
			reply["chara_deleted"] = Ints(gone);
		}
	}
}
