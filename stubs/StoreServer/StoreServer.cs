// Stand-in for the restaurant back end at http://server.example:65123 (not served here): the endpoints SelfOrder calls, answered from store-data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StoreServer
{
    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<JObject> orders = new List<JObject>();
        JObject data;
        public string Url { get; }

        Server(int port)
        {
            Url = "http://127.0.0.1:" + port;
            Load();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        /// <summary>Listens on http://127.0.0.1:port until Stop/Dispose.</summary>
        public static Server Start(int port = 65123) => new Server(port);

        static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STORESERVER_PORT") ?? "65123";
            using (var server = Start(int.Parse(port)))
            {
                Console.WriteLine("StoreServer listening on " + server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Stop() => listener.Close();
        public void Dispose() => Stop();

        void Load()
        {
            data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store-data.json")));
            orders.Clear();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            object body;
            try
            {
                lock (this) body = Route(ctx.Request, ref status);
            }
            catch (Exception ex) { status = 500; body = ex.Message; }
            try
            {
                var res = ctx.Response;
                res.StatusCode = status;
                var bytes = body as byte[] ?? Encoding.UTF8.GetBytes(body is string s ? s : JsonConvert.SerializeObject(body));
                res.ContentType = body is byte[] ? "image/png" : body is string ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
                res.OutputStream.Write(bytes, 0, bytes.Length);
                res.Close();
            }
            catch { } // the client went away, or the listener answered by itself (411 for a POST without Content-Length)
        }

        object Route(HttpListenerRequest req, ref int status)
        {
            var p = req.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            int N(int i) => int.Parse(p[i]);
            string key = req.HttpMethod + " " + string.Join("/", p.Take(2)) + "/" + p.Length;
            switch (key)
            {
                case "GET api/Stores/8": return GetStores(N(2), N(3), N(4), N(5), N(6), N(7));
                case "GET api/InventoryCatalog/4": return Db(p[3])["Catalogs"].Select(c => new { CatalogID = (int)c["CatalogID"], CatalogName = (string)c["CatalogName"] });
                case "GET api/InventoryCatalog/3": return GetMenu(N(2));
                case "GET api/InventoryItems/4": return GetItems(p[2], N(3));
                case "GET api/InventoryExtras/6": return GetExtras(Db(p[3]), N(2), N(4));
                case "GET api/StoreLogo/3": return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==");
                case "GET api/Schedules/3": return Store(N(2))["Schedules"] ?? new JArray();
                case "POST api/OrderItems/2": return PostOrder(req, ref status);
                case "GET api/OrderItems/4":
                    var o = orders.LastOrDefault(x => (string)x["Guid"] == p[2] && (int)x["StoreID"] == N(3));
                    if (o == null) { status = 404; return "unknown order"; }
                    return new { OrderNumber = (int)o["OrderNumber"], Status = (int)o["Status"], DeliveryTime = (int)o["DeliveryTime"] };
                case "GET standin/orders/2": return orders;
                case "POST standin/orders/4": return Answer(p[2], p[3], req.QueryString["minutes"], ref status);
                case "POST standin/stores/3":
                    Store(N(2)).Merge(JObject.Parse(new StreamReader(req.InputStream).ReadToEnd()));
                    return Store(N(2));
                case "POST standin/reset/2": Load(); return "reset";
            }
            status = 404;
            return "no such endpoint: " + req.HttpMethod + " " + req.Url.AbsolutePath;
        }

        JObject Store(int id) => data["Stores"].Children<JObject>().First(s => (int)s["StoreID"] == id);
        JToken Db(string name) => data["Databases"][name];

        /// <summary>A group id names the group's stores, else a store id names one store; the other ids filter when not 0. Open stores come first.</summary>
        object GetStores(int storeID, int groupID, int countryID, int cityID, int locationID, int cuisineID)
        {
            var stores = data["Stores"].Children<JObject>().Where(s =>
                (groupID != 0 ? (int)s["GroupID"] == groupID : storeID == 0 || (int)s["StoreID"] == storeID)
                && (countryID == 0 || (int)s["CountryID"] == countryID) && (cityID == 0 || (int)s["CityID"] == cityID)
                && (locationID == 0 || (int)s["LocationID"] == locationID) && (cuisineID == 0 || (int)s["CuisineID"] == cuisineID))
                .Select(s =>
                {
                    var c = (JObject)s.DeepClone();
                    c.Remove("Schedules");
                    c["Url"] = Url;
                    c["ImageUrl"] = Url + "/api/StoreLogo/" + s["StoreID"];
                    c["Locations"] = (s["Locations"] ?? new JArray()).ToString(Formatting.None);
                    return c;
                }).ToList();
            return new[] { 1, 0 }.Select(open => new { Status = open, Items = stores.Where(s => (bool)s["Status"] == (open == 1)).ToList() }).Where(g => g.Items.Count > 0);
        }

        /// <summary>Items of the database grouped by category; a catalog with an Items list keeps only those.</summary>
        List<JObject> GetItems(string database, int catalogID)
        {
            var only = Db(database)["Catalogs"].FirstOrDefault(c => (int)c["CatalogID"] == catalogID)?["Items"]?.Select(i => (int)i).ToList();
            return Db(database)["Categories"].Select(cat => new JObject
            {
                ["Title"] = cat["MainGroupItemName"],
                ["Items"] = new JArray(cat["Items"].Where(i => only == null || only.Contains((int)i["InventoryItemID"])).Select(i =>
                {
                    var item = new JObject { ["Code"] = i["InventoryItemID"].ToString(), ["Status"] = true, ["Comments"] = "", ["VatValue"] = 13, ["VatCodeID"] = 2,
                        ["MainGroupItemID"] = cat["MainGroupItemID"], ["MainGroupItemName"] = cat["MainGroupItemName"] };
                    item.Merge(i);
                    if (((string)item["ImageUrl"])?.StartsWith("/") == true) item["ImageUrl"] = Url + item["ImageUrl"];
                    return item;
                }))
            }).Where(g => g["Items"].Any()).ToList();
        }

        object GetMenu(int storeID) => GetItems((string)Store(storeID)["DatabaseName"], 0).Select(g => new
        {
            Title = g["Title"],
            Items = g["Items"].Select(i => new { InventoryItemID = i["InventoryItemID"], Name = i["Name"], MainGroupItemID = i["MainGroupItemID"], MainGroupItemName = i["MainGroupItemName"], RetailPrice = (decimal?)i["RetailPrice"] ?? (decimal)i["StartingPrice"] })
        });

        /// <summary>An item's extras flattened: each extra carries its group's fields; an option's own Groups become its AllExtrasAsJson.</summary>
        static JArray GetExtras(JToken db, int itemID, int groupID)
        {
            var extras = new JArray();
            foreach (var group in db["Extras"][itemID.ToString()] ?? new JArray())
                foreach (JObject x in group["Items"])
                {
                    var e = new JObject { ["InventoryItemID"] = itemID, ["Status"] = true, ["Enabled"] = true, ["Comments"] = "", ["IsChecked"] = x["IsIncluded"] ?? false, ["RetailPrice"] = x["Price"] ?? 0 };
                    e.Merge(group);
                    e.Remove("Items");
                    e.Merge(x);
                    if (x["Groups"] != null)
                    {
                        e.Remove("Groups");
                        e["AllExtrasAsJson"] = GetExtras(new JObject { ["Extras"] = new JObject { [x["ExtrasItemID"].ToString()] = x["Groups"] } }, (int)x["ExtrasItemID"], 0);
                    }
                    if (groupID <= 0 || (int)e["MainGroupItemID"] == groupID) extras.Add(e);
                }
            return extras;
        }

        /// <summary>Checks the Basic password as the back end does (decrypted with the app's passphrase), refuses a closed store's order, then keeps the order pending.</summary>
        object PostOrder(HttpListenerRequest req, ref int status)
        {
            var auth = req.Headers["Authorization"] ?? "";
            var pair = auth.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))).Split(new[] { ':' }, 2) : new string[0];
            if (pair.Length != 2 || pair[0] != "info@server.example" || Decrypt(pair[1]) != "PASSWORD_PLACEHOLDER")
            {
                status = 401;
                return "wrong credentials";
            }
            var lines = JArray.Parse(new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd());
            if (lines.Count == 0)
            {
                status = 400;
                return "no order lines";
            }
            if (!(bool)Store((int)lines[0]["StoreID"])["Status"])
            {
                status = 409;
                return "store closed";
            }
            var order = new JObject
            {
                ["OrderNumber"] = 1001 + orders.Count, ["Guid"] = lines[0]["Guid"], ["StoreID"] = lines[0]["StoreID"],
                ["Status"] = 0, ["DeliveryTime"] = 0, ["Lines"] = lines
            };
            orders.Add(order);
            Console.WriteLine("Order " + order["OrderNumber"] + " from " + lines[0]["CustomerName"] + " (" + lines.Count + " lines) is pending; answer as the store: curl -d '' " + Url + "/standin/orders/" + order["OrderNumber"] + "/accept?minutes=45 (or /reject)");
            return new { OrderNumber = (int)order["OrderNumber"], DeliveryTime = 0 };
        }

        /// <summary>The store's staff answer an order (by number, guid or "last"): accept sets Status 1 with the minutes, reject Status 2.</summary>
        object Answer(string id, string action, string minutes, ref int status)
        {
            var order = id == "last" ? orders.LastOrDefault() : orders.FirstOrDefault(o => o["OrderNumber"].ToString() == id || (string)o["Guid"] == id);
            if (order == null || (action != "accept" && action != "reject"))
            {
                status = 404;
                return "no such order or answer";
            }
            order["Status"] = action == "accept" ? 1 : 2;
            order["DeliveryTime"] = action == "accept" && minutes != null ? int.Parse(minutes) : 0;
            return order;
        }

        /// <summary>Salt (32 bytes), IV (32 bytes) and AES-CBC text with a 256-bit block, keyed by PBKDF2 (1000 rounds) of the app's passphrase; "" when it does not decrypt.</summary>
        static string Decrypt(string text)
        {
            try
            {
                var all = Convert.FromBase64String(text);
                using (var key = new Rfc2898DeriveBytes("YOUR_PASSPHRASE", all.Take(32).ToArray(), 1000))
                using (var aes = new RijndaelManaged { BlockSize = 256, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                using (var dec = aes.CreateDecryptor(key.GetBytes(32), all.Skip(32).Take(32).ToArray()))
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 64, all.Length - 64));
            }
            catch { return ""; }
        }
    }
}
