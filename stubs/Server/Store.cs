// Stand-in for the PrintStand server's storage: the seed catalog (catalog.json, read only) and the
// state the server changes (users, tokens, bookmarks, purchases, counts, push registrations, saved
// categories, issues published at run time), kept in <data>/state.json so it survives a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrintStand.Server
{
	public class Store
	{
		public readonly object Sync = new object();
		public readonly JObject Catalog;
		public readonly JObject State;
		public List<JObject> Issues;
		public List<JObject> Toc;
		readonly string statePath;

		public Store(string catalogPath, string dataDir)
		{
			Catalog = (JObject)Parse(File.ReadAllText(catalogPath));
			Directory.CreateDirectory(dataDir);
			statePath = Path.Combine(dataDir, "state.json");
			State = File.Exists(statePath) ? (JObject)Parse(File.ReadAllText(statePath)) : new JObject();
			foreach (var name in new[] { "users", "bookmarks", "purchases", "categories", "issues", "toc" })
			{
				if (State[name] == null)
					State[name] = new JArray();
			}
			foreach (var name in new[] { "tokens", "stats", "push" })
			{
				if (State[name] == null)
					State[name] = new JObject();
			}
			foreach (JObject seed in Catalog["Users"])
			{
				if (UserByEmail((string)seed["Email"]) == null)
					Users.Add(seed.DeepClone());
			}
			Normalize();
			Save();
		}

		public JArray Users { get { return (JArray)State["users"]; } }
		public JObject Tokens { get { return (JObject)State["tokens"]; } }
		public JArray Bookmarks { get { return (JArray)State["bookmarks"]; } }
		public JArray Purchases { get { return (JArray)State["purchases"]; } }
		public IEnumerable<JObject> Publications { get { return Catalog["Publications"].Cast<JObject>(); } }

		public static JToken Parse(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return null;
			return JsonConvert.DeserializeObject<JToken>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
		}

		public static string Now()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
		}

		public static DateTime Date(JToken t)
		{
			DateTime d;
			return DateTime.TryParse((string)t, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d) ? d : DateTime.MinValue;
		}

		public void Save()
		{
			var tmp = statePath + ".tmp";
			File.WriteAllText(tmp, State.ToString());
			if (File.Exists(statePath))
				File.Delete(statePath);
			File.Move(tmp, statePath);
		}

		/// <summary>
		/// Joins catalog and published issues, fills the defaults the client needs non-null and
		/// recomputes each publication's Issues, LastIssue, PaymentFilter and the IsNewest flags.
		/// </summary>
		public void Normalize()
		{
			Issues = Catalog["Issues"].Concat(State["issues"]).Cast<JObject>().ToList();
			Toc = Catalog["TableOfContents"].Concat(State["toc"]).Cast<JObject>().ToList();
			foreach (var p in Publications)
			{
				FillModels(p, "Title", 1);
				// The client matches a filter name as a substring: "All" and either "Free" or "Paid".
				p["PaymentFilter"] = p["PaymentModels"].Cast<JObject>().All(IsFree) ? "All Free" : "All Paid";
			}
			foreach (var i in Issues)
			{
				Default(i, "IsPublished", true);
				Default(i, "DateAdded", Now());
				Default(i, "DatePublished", i["DateAdded"]);
				Default(i, "DateModified", i["DateAdded"]);
				Default(i, "ContentFolderName", "issue-" + i["_id"]);
				foreach (var list in new[] { "PaymentModels", "VideoAnnotations", "LinkAnnotations", "PreviewPages", "TextViewIncludedPages" })
					Default(i, list, new JArray());
				foreach (JObject v in i["VideoAnnotations"])
					v["IssueId"] = i["_id"];
				FillModels(i, "Issue", 0);
				// The client takes an issue whose ProductId is empty for a free one.
				if (i["PaymentModels"].Cast<JObject>().All(IsFree))
					Default(i, "ProductId", "");
			}
			foreach (var t in Toc)
			{
				Default(t, "_id", t["IssueId"] + "-" + t["PageNumber"]);
				var issue = IssueById((int)t["IssueId"]);
				Default(t, "DateCreated", issue != null ? issue["DateAdded"] : Now());
				Default(t, "DateModified", t["DateCreated"]);
				Default(t, "IsDeleted", false);
			}
			foreach (var p in Publications)
			{
				var own = PublishedIssues((int)p["_id"]);
				foreach (var i in Issues.Where(i => (int)i["PublicationId"] == (int)p["_id"]))
					i["IsNewest"] = own.Count > 0 && i == own.Last();
				p["Issues"] = new JArray(own.Select(i => i["_id"]));
				p["LastIssue"] = own.Count > 0 ? own.Last().DeepClone() : null;
			}
		}

		void FillModels(JObject item, string itemType, int productItemType)
		{
			Default(item, "PaymentModels", new JArray());
			foreach (JObject m in item["PaymentModels"])
			{
				m["ItemId"] = item["_id"];
				m["ItemType"] = itemType;
				Default(m, "IsActive", true);
				Default(m, "Products", new JArray());
				foreach (JObject pr in m["Products"])
				{
					pr["PaymentModel"] = m["_id"];
					pr["ItemId"] = item["_id"].ToString();
					pr["ItemType"] = productItemType;
					Default(pr, "_id", m["_id"] + "-product");
					Default(pr, "AppId", Catalog["AppId"]);
					Default(pr, "PlatformType", 1);
					Default(pr, "IsPublished", true);
					Default(pr, "Settings", new JObject());
				}
			}
		}

		static void Default(JObject o, string name, JToken value)
		{
			if (o[name] == null || o[name].Type == JTokenType.Null)
				o[name] = value;
		}

		public List<JObject> PublishedIssues(int publicationId)
		{
			return Issues.Where(i => (int)i["PublicationId"] == publicationId && (bool)i["IsPublished"])
				.OrderBy(i => Date(i["DatePublished"])).ThenBy(i => (int?)i["Order"] ?? 0).ToList();
		}

		public JObject IssueById(int id)
		{
			return Issues.FirstOrDefault(i => (int)i["_id"] == id);
		}

		public JObject PublicationById(int id)
		{
			return Publications.FirstOrDefault(p => (int)p["_id"] == id);
		}

		public List<JObject> Categories()
		{
			var saved = State["categories"].Cast<JObject>().ToList();
			return Catalog["Categories"].Cast<JObject>().Where(c => !saved.Any(s => (int)s["_id"] == (int)c["_id"])).Concat(saved).OrderBy(c => (int)c["_id"]).ToList();
		}

		/// <summary>
		/// Every payment model of the catalog with its owner (an issue or a publication).
		/// </summary>
		public IEnumerable<JObject> Models()
		{
			return Publications.Concat(Issues).SelectMany(o => o["PaymentModels"].Cast<JObject>());
		}

		public IEnumerable<JObject> Products()
		{
			return Models().SelectMany(m => m["Products"].Cast<JObject>());
		}

		public static bool IsFree(JObject model)
		{
			var s = model["PaymentStrategy"];
			return s.Type == JTokenType.Integer ? (int)s == 0 : string.Equals((string)s, "Free", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// An issue is owned when the user bought a product of one of its paid models or of its
		/// publication's paid models.
		/// </summary>
		public bool Owns(JObject user, JObject issue)
		{
			if (user == null)
				return false;
			var pub = PublicationById((int)issue["PublicationId"]);
			var models = issue["PaymentModels"].Concat(pub != null ? pub["PaymentModels"] : new JArray()).Cast<JObject>()
				.Where(m => !IsFree(m)).Select(m => (string)m["_id"]).ToList();
			return PurchasesOf(user).Any(p => models.Contains((string)p["PaymentModelId"]));
		}

		public IEnumerable<JObject> PurchasesOf(JObject user)
		{
			return Purchases.Cast<JObject>().Where(p => (string)p["UserId"] == (string)user["_id"]);
		}

		public JObject UserByEmail(string email)
		{
			if (string.IsNullOrWhiteSpace(email))
				return null;
			return Users.Cast<JObject>().FirstOrDefault(u => string.Equals((string)u["Email"], email.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		public JObject UserByToken(string token)
		{
			var id = token != null ? (string)Tokens[token] : null;
			return id == null ? null : Users.Cast<JObject>().FirstOrDefault(u => (string)u["_id"] == id);
		}

		public string NewToken(JObject user)
		{
			var token = Guid.NewGuid().ToString("N");
			Tokens[token] = user["_id"];
			user["LastLoginDate"] = Now();
			Save();
			return token;
		}

		/// <summary>
		/// The user as the client sees it: no password or device id.
		/// </summary>
		public static JObject PublicUser(JObject user)
		{
			var u = (JObject)user.DeepClone();
			u.Remove("Password");
			u.Remove("DeviceId");
			u["IsLogedIn"] = true;
			return u;
		}
	}
}
