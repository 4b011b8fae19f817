// Stand-in for the Viva Payments card gateway (accounts/api/www.vivapayments.com, not served here): token, checkout order code and checkout page, as SelfOrder calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VivaPayments
{
    public class Gateway : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly Dictionary<string, int> orders = new Dictionary<string, int>();
        readonly string credentials;
        bool approveNext;
        public string Url { get; }

        Gateway(int port, string clientID, string clientSecret)
        {
            // Plain HTTP on the loopback address, where the real gateway serves these endpoints
            // over HTTPS on its own hosts.
            Url = "http://127.0.0.1:" + port;
            credentials = clientID + ":" + clientSecret;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        /// <summary>Serves the merchant with these (plain) credentials on http://127.0.0.1:port until Stop/Dispose.</summary>
        public static Gateway Start(int port = 65124, string clientID = "skewerspot-client", string clientSecret = "skewerspot-secret") => new Gateway(port, clientID, clientSecret);

        static void Main(string[] args)
        {
            string Arg(int i, string env, string value) => args.Length > i ? args[i] : Environment.GetEnvironmentVariable(env) ?? value;
            using (var gateway = Start(int.Parse(Arg(0, "VIVA_PORT", "65124")), Arg(1, "VIVA_CLIENT_ID", "skewerspot-client"), Arg(2, "VIVA_CLIENT_SECRET", "skewerspot-secret")))
            {
                Console.WriteLine("VivaPayments listening on " + gateway.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>Approves the next checkout; every other one is declined. Only tests call this.</summary>
        public void ApproveNextCheckout() { lock (this) approveNext = true; }

        public void Stop() => listener.Close();
        public void Dispose() => Stop();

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
            try
            {
                var req = ctx.Request;
                var res = ctx.Response;
                object body;
                lock (this) body = Route(req, res);
                var bytes = Encoding.UTF8.GetBytes(body as string ?? JsonConvert.SerializeObject(body));
                res.ContentType = body is string ? "text/html; charset=utf-8" : "application/json";
                res.OutputStream.Write(bytes, 0, bytes.Length);
                res.Close();
            }
            catch { } // the client went away, or the listener answered by itself (411 for a POST without Content-Length)
        }

        object Route(HttpListenerRequest req, HttpListenerResponse res)
        {
            var auth = req.Headers["Authorization"] ?? "";
            switch (req.HttpMethod + " " + req.Url.AbsolutePath)
            {
                case "POST /connect/token":
                    if (!auth.StartsWith("Basic ") || Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6))) != credentials)
                    {
                        res.StatusCode = 401;
                        return new { error = "invalid_client" };
                    }
                    var token = Guid.NewGuid().ToString("N");
                    // Tokens are never removed, so a token keeps working past the expires_in it
                    // reports, unlike the gateway's tokens.
                    tokens.Add(token);
                    return new { access_token = token, expires_in = 3600, token_type = "Bearer", scope = "urn:viva:payments:core:api:redirectcheckout" };
                case "POST /checkout/v2/orders":
                    if (!auth.StartsWith("Bearer ") || !tokens.Contains(auth.Substring(7)))
                    {
                        res.StatusCode = 401;
                        return new { status = 401, message = "Unauthorized", eventId = "" };
                    }
                    var order = JObject.Parse(new StreamReader(req.InputStream).ReadToEnd());
                    var orderCode = (7100000000000000L + orders.Count * 7919L).ToString();
                    orders[orderCode] = (int)order["amount"];
                    return new { orderCode };
                case "GET /web/checkout":
                    var code = req.QueryString["ref"] ?? "";
                    if (!orders.ContainsKey(code))
                    {
                        res.StatusCode = 404;
                        return "<html><body>Unknown order</body></html>";
                    }
                    // Declined (10051, insufficient funds) unless a test approved this payment first.
                    var eventId = approveNext ? "0" : "10051";
                    approveNext = false;
                    Console.WriteLine("Checkout " + code + " for " + orders[code] + " cents: " + (eventId == "0" ? "approved" : "declined"));
                    // The real gateway sends the customer on to the merchant's configured success
                    // or failure address; this stub redirects to its own result page instead, with
                    // the order code in s and the outcome in eventId.
                    res.Redirect(Url + "/web/checkout/result?t=" + Guid.NewGuid() + "&s=" + code + "&eventId=" + eventId);
                    return "";
                case "GET /web/checkout/result":
                    return "<html><body>" + (req.QueryString["eventId"] == "0" ? "Approved" : "Declined") + "</body></html>";
            }
            res.StatusCode = 404;
            return "no such endpoint";
        }
    }
}
