// Stand-in for the PrintStand REST service (svc/..., supported/{version}), the MCM push-registration
// service (mcm/...) and a small admin call (admin/issues) that publishes an issue at run time. Every
// answer is HTTP 200 with {status, messages, data}; the CDN and title covers are plain files.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrintStand.Server
{
	public class Api
	{
		class Reply
		{
			public string Status;
			public List<string> Messages = new List<string>();
			public JToken Data;
		}

		readonly Store store;

		public Api(Store store)
		{
			this.store = store;
		}

		/// <summary>
		/// Answers one request: the bytes of the answer, or null for HTTP 404.
		/// </summary>
		public byte[] Handle(string method, string raw, NameValueCollection headers, string body, out string type)
		{
			int q = raw.IndexOf('?');
			string query = q >= 0 ? raw.Substring(q + 1) : "";
			string[] seg = (q >= 0 ? raw.Substring(0, q) : raw).TrimStart('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
			Reply reply;
			lock (store.Sync)
			{
				if (seg[0] == "cdn")
					return Cdn.File(store, string.Join("/", seg.Skip(1)), out type);
				if (seg.Length == 4 && seg[0] == "resources" && seg[1] == "titles" && seg[3] == "cover")
					return Cdn.TitleCover(store, seg[2], out type);
				type = "application/json; charset=utf-8";
				try
				{
					reply = Route(method, seg, query, Store.Parse(body), headers);
				}
				catch (JsonException)
				{
					reply = Fail("error", "The request body is not JSON");
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex);
					reply = Fail("error", ex.Message);
				}
			}
			if (reply == null)
				return null;
			if (reply.Status == null)
				reply = Fail("error", "Unknown call " + method + " " + string.Join("/", seg));
			var envelope = new JObject { ["status"] = reply.Status, ["messages"] = new JArray(reply.Messages), ["data"] = reply.Data ?? JValue.CreateNull() };
			return Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
		}

		static Reply Ok(JToken data)
		{
			return new Reply { Status = "ok", Data = data };
		}

		static Reply Fail(string status, string message)
		{
			return new Reply { Status = status, Messages = { message } };
		}

		static readonly Reply Unknown = new Reply();

		/// <summary>
		/// Returns null for paths that are not API calls (HTTP 404) and Unknown for API paths that
		/// match no call.
		/// </summary>
		Reply Route(string method, string[] seg, string query, JToken body, NameValueCollection headers)
		{
			string token = null;
			foreach (var c in (headers["Cookie"] ?? "").Split(';').Select(c => c.Trim()))
			{
				if (c.StartsWith("mwr.sid="))
					token = c.Substring("mwr.sid=".Length);
			}
			var user = store.UserByToken(token);
			switch (seg[0])
			{
				case "svc":
					if (headers["ClientVersion"] != null && Version(headers["ClientVersion"]) < Version((string)store.Catalog["MinimumClientVersion"]))
						return Fail("not-supported", "Client version " + headers["ClientVersion"] + " is no longer supported");
					return Svc(method, seg.Skip(1).ToArray(), query, body, user, token, headers) ?? Unknown;
				case "supported":
					var v = Version(seg.Length > 1 ? seg[1] : "");
					return v < 0 ? Fail("error", "Invalid version") : Ok(v >= Version((string)store.Catalog["MinimumClientVersion"]));
				case "mcm":
					return Mcm(method, seg, user, headers) ?? Unknown;
				case "admin":
					return method == "POST" && seg.Length == 2 && seg[1] == "issues" ? Publish(body as JObject) : Unknown;
			}
			return null;
		}

		/// <summary>
		/// "NN.NN.NN" as a comparable number, -1 when it is not three numeric parts.
		/// </summary>
		static long Version(string v)
		{
			var parts = (v ?? "").Split('.');
			int a, b, c;
			if (parts.Length != 3 || !int.TryParse(parts[0], out a) || !int.TryParse(parts[1], out b) || !int.TryParse(parts[2], out c))
				return -1;
			return a * 1000000L + b * 1000L + c;
		}

		Reply Svc(string m, string[] s, string query, JToken body, JObject user, string token, NameValueCollection headers)
		{
			string a = s.Length > 0 ? s[0] : "";
			string b = s.Length > 1 ? s[1] : "";
			int id;
			switch (a)
			{
				case "register":
					return m == "POST" ? Register(b, body as JObject) : null;
				case "login":
					return m != "POST" ? null : b == "auto" ? AutoLogin(body as JObject, user, token) : Login(body as JObject);
				case "user":
					return user == null ? NotAuthorised() : Ok(Store.PublicUser(user));
				case "logout":
					if (user == null)
						return NotAuthorised();
					store.Tokens.Remove(token);
					store.Save();
					return Ok(true);
				case "categories":
					if (s.Length == 1 && m == "POST")
						return SaveCategory(body as JObject);
					if (s.Length == 1)
						return Ok(new JArray(store.Categories()));
					if (s.Length == 3 && s[2] == "publications" && int.TryParse(b, out id))
					{
						var cat = store.Categories().FirstOrDefault(c => (int)c["_id"] == id);
						var ids = cat != null ? cat["Publications"].Select(p => (int)p).ToList() : new List<int>();
						var filter = Query(query, "paymentFilter").FirstOrDefault() ?? "All";
						return Ok(new JArray(store.Publications.Where(p => ids.Contains((int)p["_id"]) && ((string)p["PaymentFilter"]).Contains(filter))));
					}
					return null;
				case "publications":
					if (b == "search")
					{
						var text = s.Length > 2 ? s[2] : "";
						return Ok(new JArray(store.Publications.Where(p => Contains(p["Title"], text) || Contains(p["Description"], text) || Contains(p.SelectToken("Publisher.Name"), text))));
					}
					if (b == "multi")
					{
						var ids = Query(query, "id");
						return Ok(new JArray(store.Publications.Where(p => ids.Contains(p["_id"].ToString()))));
					}
					if (!int.TryParse(b, out id))
						return null;
					if (s.Length == 2)
					{
						var pub = store.PublicationById(id);
						return pub != null ? Ok(pub) : Fail("error", "Publication " + id + " does not exist");
					}
					if (s.Length == 3 && s[2] == "issues")
						return Ok(new JArray(store.PublishedIssues(id).Select(i => ForUser(i, user))));
					if (s.Length == 4 && s[2] == "issues" && s[3] == "count")
						return Ok(store.PublishedIssues(id).Count);
					return null;
				case "issue":
					if (s.Length != 2 || !int.TryParse(b, out id))
						return null;
					var issue = store.IssueById(id);
					return issue != null ? Ok(ForUser(issue, user)) : Fail("error", "Issue " + id + " does not exist");
				case "products":
					if (s.Length != 1)
						return null;
					int platform = Array.IndexOf(new[] { "IOS", "Android", "Web", "Unknown" }, headers["PlatformType"]);
					if (platform < 0 && !int.TryParse(headers["PlatformType"], out platform))
						platform = -1;
					return Ok(new JArray(store.Products().Where(p => (headers["AppId"] == null || (string)p["AppId"] == headers["AppId"]) && (platform < 0 || (int)p["PlatformType"] == platform))));
			}
			if (user == null)
				return NotAuthorised();
			switch (a)
			{
				case "2":
					return s.Length >= 4 && b == "issues" && s[3] == "toc" ? Toc(s) : null;
				case "bookmarks":
					return Bookmarks(m, s, body as JObject, user);
				case "purchase":
				case "purchases":
					return Purchases(m, s, query, body, user);
				case "subscriptions":
					return s.Length == 1 ? Subscriptions(user) : null;
				case "stats":
					return m == "POST" && (b == "downloads" || b == "opens") ? Count(b, body) : null;
			}
			return null;
		}

		static Reply NotAuthorised()
		{
			return Fail("not-valid", "Not signed in");
		}

		static bool Contains(JToken field, string text)
		{
			return ((string)field ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
		}

		static List<string> Query(string query, string key)
		{
			return query.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && string.Equals(p[0], key, StringComparison.OrdinalIgnoreCase))
				.Select(p => Uri.UnescapeDataString(p[1])).ToList();
		}

		JObject ForUser(JObject issue, JObject user)
		{
			var copy = (JObject)issue.DeepClone();
			copy["IsPurchased"] = store.Owns(user, issue);
			return copy;
		}

		Reply Register(string provider, JObject body)
		{
			var email = (string)body?["email"];
			var password = (string)body?["password"];
			if (string.IsNullOrWhiteSpace(email) || !email.Contains("@") || string.IsNullOrEmpty(password))
				return Fail("not-valid", "An e-mail address and a password are required");
			if (store.UserByEmail(email) != null)
				return Fail("not-valid", "The e-mail address " + email + " is already registered");
			var user = new JObject
			{
				["_id"] = Guid.NewGuid().ToString("N"),
				["Email"] = email.Trim(),
				["Password"] = password,
				["FirstName"] = body["firstName"],
				["LastName"] = body["lastName"],
				["Gender"] = ((string)body["gender"] ?? "").StartsWith("f", StringComparison.OrdinalIgnoreCase) ? "f" : "m",
				["PreferedCategories"] = body["preferedCategories"],
				["Provider"] = provider,
				["DateAdded"] = Store.Now()
			};
			store.Users.Add(user);
			return Ok(store.NewToken(user));
		}

		Reply Login(JObject body)
		{
			var user = store.UserByEmail((string)body?["c1"]);
			if (user == null || (string)user["Password"] == null || (string)user["Password"] != (string)body["c2"])
				return Fail("not-valid", "Wrong e-mail address or password");
			return Ok(store.NewToken(user));
		}

		/// <summary>
		/// Each device id has its own guest user; a caller already holding that guest's token
		/// keeps it.
		/// </summary>
		Reply AutoLogin(JObject body, JObject current, string token)
		{
			var device = (string)body?["Id"];
			if (string.IsNullOrWhiteSpace(device))
				return Fail("not-valid", "The device id is missing");
			var guest = store.Users.Cast<JObject>().FirstOrDefault(u => (string)u["DeviceId"] == device);
			if (guest == null)
			{
				guest = new JObject
				{
					["_id"] = "guest-" + Guid.NewGuid().ToString("N"),
					["DeviceId"] = device,
					["PlatformType"] = body["PlatformType"],
					["Provider"] = "autologin",
					["AutoLogin"] = true,
					["DateAdded"] = Store.Now()
				};
				store.Users.Add(guest);
			}
			return Ok(current == guest ? token : store.NewToken(guest));
		}

		Reply SaveCategory(JObject body)
		{
			if (body == null || string.IsNullOrWhiteSpace((string)body["Title"]))
				return Fail("not-valid", "A category needs a title");
			var saved = (JArray)store.State["categories"];
			int id = (int?)body["_id"] ?? 0;
			if (id <= 0)
				id = store.Categories().Select(c => (int)c["_id"]).DefaultIfEmpty(0).Max() + 1;
			var cat = new JObject { ["_id"] = id, ["Title"] = body["Title"], ["Publications"] = body["Publications"] as JArray ?? new JArray() };
			foreach (var old in saved.Where(c => (int)c["_id"] == id).ToList())
				old.Remove();
			saved.Add(cat);
			store.Save();
			return Ok(cat);
		}

		/// <summary>
		/// svc/2/issues/{id,id,...}/toc[/{ms since 1970}]: the items changed after the time stamp,
		/// deleted ones included.
		/// </summary>
		Reply Toc(string[] s)
		{
			var ids = s[2].Split(',').Select(x => { int n; return int.TryParse(x, out n) ? n : -1; }).ToList();
			long since;
			if (s.Length < 5 || !long.TryParse(s[4], out since))
				since = long.MinValue;
			var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return Ok(new JArray(store.Toc.Where(t => ids.Contains((int)t["IssueId"]) && (long)(Store.Date(t["DateModified"]) - epoch).TotalMilliseconds > since)
				.OrderBy(t => (int)t["IssueId"]).ThenBy(t => (int)t["PageNumber"])));
		}

		Reply Bookmarks(string m, string[] s, JObject body, JObject user)
		{
			var mine = store.Bookmarks.Cast<JObject>().Where(x => (string)x["UserId"] == (string)user["_id"]).ToList();
			string b = s.Length > 1 ? s[1] : "";
			int issueId, page;
			if (s.Length == 1 && m == "POST")
			{
				if (body == null)
					return Fail("not-valid", "No bookmark sent");
				var mark = (JObject)body.DeepClone();
				if (string.IsNullOrEmpty((string)mark["_id"]))
					mark["_id"] = Guid.NewGuid().ToString();
				mark["UserId"] = user["_id"];
				if (mark["Date"] == null || mark["Date"].Type == JTokenType.Null)
					mark["Date"] = Store.Now();
				mine.Where(x => (string)x["_id"] == (string)mark["_id"]).ToList().ForEach(x => x.Remove());
				store.Bookmarks.Add(mark);
				store.Save();
				return Ok(mark);
			}
			if (m != "GET")
				return null;
			if (s.Length == 1)
				return Ok(new JArray(mine));
			if (b == "search")
			{
				var text = s.Length > 2 ? s[2] : "";
				return Ok(new JArray(mine.Where(x => Contains(x["BookmarkName"], text) || Contains(x["BookmarkNote"], text))));
			}
			if (b == "delete" && s.Length == 3)
			{
				var gone = mine.Where(x => (string)x["_id"] == s[2]).ToList();
				gone.ForEach(x => x.Remove());
				store.Save();
				return Ok(gone.Count > 0);
			}
			if (s.Length == 3 && int.TryParse(b, out issueId) && int.TryParse(s[2], out page))
				return Ok(new JArray(mine.Where(x => (int?)x["IssueId"] == issueId && (int?)x["PageNumber"] == page)));
			if (s.Length == 2)
			{
				var mark = mine.FirstOrDefault(x => (string)x["_id"] == b);
				return mark != null ? Ok(mark) : Fail("error", "Bookmark " + b + " does not exist");
			}
			return null;
		}

		/// <summary>
		/// A purchase as the client reads it: with its Product and PaymentModel.
		/// </summary>
		JObject Served(JObject purchase)
		{
			var copy = (JObject)purchase.DeepClone();
			var product = store.Products().FirstOrDefault(p => (string)p["_id"] == (string)purchase["ProductRef"]);
			copy.Remove("ProductRef");
			copy["Product"] = product;
			copy["PaymentModel"] = product != null ? store.Models().FirstOrDefault(x => (string)x["_id"] == (string)product["PaymentModel"]) : null;
			return copy;
		}

		/// <summary>
		/// The user's subscriptions: purchases of a title's non-free payment model, lasting the
		/// model's Length in months from the purchase.
		/// </summary>
		Reply Subscriptions(JObject user)
		{
			var list = new JArray();
			foreach (var purchase in store.PurchasesOf(user))
			{
				var model = store.Models().FirstOrDefault(x => (string)x["_id"] == (string)purchase["PaymentModelId"]);
				if (model == null || Store.IsFree(model) || (string)model["ItemType"] != "Title")
					continue;
				var start = Store.Date(purchase["DateAdded"]);
				list.Add(new JObject
				{
					["_id"] = list.Count + 1,
					["PublicationId"] = model["ItemId"],
					["StartDate"] = start,
					["EndDate"] = start.AddMonths((int?)model.SelectToken("Settings.Length") ?? 0),
					["Model"] = model,
					["Price"] = model["Price"],
					["IsAutoRenew"] = false
				});
			}
			return Ok(list);
		}

		Reply Purchases(string m, string[] s, string query, JToken body, JObject user)
		{
			var mine = store.PurchasesOf(user).ToList();
			string b = s.Length > 1 ? s[1] : "";
			int issueId;
			if (s[0] == "purchase")
			{
				if (m == "POST" && s.Length == 2 && b == "save")
					return Record(body as JObject, user);
				if (m == "GET" && s.Length == 3 && s[2] == "exists" && int.TryParse(b, out issueId))
				{
					var issue = store.IssueById(issueId);
					return issue != null ? Ok(store.Owns(user, issue)) : Fail("error", "Issue " + issueId + " does not exist");
				}
				return null;
			}
			if (m == "GET" && b == "")
			{
				var sku = Query(query, "productid");
				return Ok(new JArray(mine.Where(p => sku.Count == 0 || string.Equals((string)p["ProductId"], sku[0], StringComparison.OrdinalIgnoreCase)).Select(Served)));
			}
			if (m == "POST" && s.Length == 2 && b == "bytransactions")
			{
				var ids = (body?["list"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
				return Ok(new JArray(mine.Where(p => ids.Contains((string)p["TransactionId"])).Select(Served)));
			}
			if (m == "POST" && s.Length == 3 && s[2] == "consumeditems")
			{
				var purchase = mine.FirstOrDefault(p => (string)p["_id"] == b);
				if (purchase == null || !(body is JObject))
					return Fail("not-valid", "Purchase " + b + " does not exist");
				var item = (JObject)body.DeepClone();
				item["PurchaseId"] = b;
				((JArray)purchase["ConsumedItems"]).Add(item);
				store.Save();
				return Ok(item);
			}
			if (m == "GET" && s.Length == 2)
			{
				var purchase = mine.FirstOrDefault(p => string.Equals((string)p["ProductId"], b, StringComparison.OrdinalIgnoreCase));
				return Ok(purchase != null ? Served(purchase) : null);
			}
			return null;
		}

		/// <summary>
		/// Records a store purchase for the caller: the product is found by its store SKU (or id); a
		/// transaction already recorded for the caller is answered with the earlier record.
		/// </summary>
		Reply Record(JObject body, JObject user)
		{
			if (body == null)
				return Fail("not-valid", "No purchase sent");
			var sku = (string)(body["Product"] as JObject)?["Value"] ?? (string)body["ProductId"];
			var product = store.Products().FirstOrDefault(p => string.Equals((string)p["Value"], sku, StringComparison.OrdinalIgnoreCase))
				?? store.Products().FirstOrDefault(p => (string)p["_id"] == sku);
			if (product == null)
				return Fail("not-valid", "Unknown product " + sku);
			var transaction = (string)body["TransactionId"];
			var known = store.PurchasesOf(user).FirstOrDefault(p => transaction != null && (string)p["TransactionId"] == transaction);
			if (known != null)
				return Ok(Served(known));
			var purchase = new JObject
			{
				["_id"] = Guid.NewGuid().ToString("N"),
				["UserId"] = user["_id"],
				["ProductId"] = product["Value"],
				["ProductRef"] = product["_id"],
				["PaymentModelId"] = product["PaymentModel"],
				["TransactionId"] = transaction,
				["Token"] = body["Token"],
				["Locale"] = body["Locale"],
				["DateAdded"] = string.IsNullOrEmpty((string)body["DateAdded"]) || Store.Date(body["DateAdded"]) == DateTime.MinValue ? Store.Now() : (string)body["DateAdded"],
				["DateModified"] = Store.Now(),
				["ConsumedItems"] = body["ConsumedItems"] as JArray ?? new JArray(),
				["IsTransfered"] = (bool?)body["IsTransfered"] ?? false
			};
			store.Purchases.Add(purchase);
			store.Save();
			return Ok(Served(purchase));
		}

		/// <summary>
		/// Counts a download or an open of the issue whose id is the first integer in the body.
		/// </summary>
		Reply Count(string kind, JToken body)
		{
			var number = body is JContainer c ? c.DescendantsAndSelf().FirstOrDefault(t => t.Type == JTokenType.Integer) : body;
			if (number != null && number.Type != JTokenType.Integer)
				number = null;
			if (number == null || store.IssueById((int)number) == null)
				return Fail("not-valid", "No known issue id in the request");
			var counts = (JObject)(store.State["stats"][kind] ?? (store.State["stats"][kind] = new JObject()));
			counts[number.ToString()] = ((int?)counts[number.ToString()] ?? 0) + 1;
			store.Save();
			return Ok(true);
		}

		Reply Mcm(string method, string[] seg, JObject user, NameValueCollection headers)
		{
			if (method != "POST" || seg.Length != 3)
				return null;
			var push = (JObject)store.State["push"];
			var id = seg[2];
			if (seg[1] == "register" && id != "")
			{
				push[id] = new JObject
				{
					["UserId"] = user?["_id"],
					["UserMode"] = headers["UserMode"],
					["AppId"] = headers["AppId"],
					["PlatformType"] = headers["PlatformType"],
					["Date"] = Store.Now()
				};
				store.Save();
				return Ok(true);
			}
			if (seg[1] == "unregister")
			{
				var existed = push.Remove(id);
				store.Save();
				return Ok(existed);
			}
			return null;
		}

		/// <summary>
		/// admin/issues: publishes the posted issue (catalog shape; an optional "TableOfContents"
		/// array of {PageNumber, Title}) and keeps it in the state file.
		/// </summary>
		Reply Publish(JObject issue)
		{
			int? id = (int?)issue?["_id"];
			if (id == null || store.IssueById(id.Value) != null)
				return Fail("error", "The issue needs an unused _id");
			if (store.PublicationById((int?)issue["PublicationId"] ?? 0) == null)
				return Fail("error", "The issue needs the id of a catalog publication as PublicationId");
			var toc = issue["TableOfContents"] as JArray ?? new JArray();
			issue.Remove("TableOfContents");
			foreach (JObject t in toc)
			{
				t["IssueId"] = id;
				((JArray)store.State["toc"]).Add(t);
			}
			if (toc.Count > 0)
				issue["HasTableOfContents"] = true;
			((JArray)store.State["issues"]).Add(issue);
			store.Normalize();
			store.Save();
			return Ok(store.IssueById(id.Value));
		}
	}
}
