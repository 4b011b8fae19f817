using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace SelfOrder.Tests
{
	/// <summary>
	/// The app as a person uses it: the stand-in servers on this machine, a fresh basket and
	/// preferences, the start through MainActivity, and the presenter's commands by visible text.
	/// </summary>
	static class AppHarness
	{
		public static readonly StoreServer.Server Store;
		public static readonly VivaPayments.Gateway Gateway;
		static readonly HttpClient http = new HttpClient();

		static AppHarness()
		{
			Store = StoreServer.Server.Start(FreePort());
			Gateway = VivaPayments.Gateway.Start(FreePort());
			Environment.SetEnvironmentVariable("SELFORDER_SERVER", Store.Url.TrimEnd('/'));
			foreach (var name in new[] { "VIVA_ACCOUNTS_URL", "VIVA_API_URL", "VIVA_CHECKOUT_URL" })
				Environment.SetEnvironmentVariable(name, Gateway.Url.TrimEnd('/'));
			Environment.SetEnvironmentVariable("SELFORDER_PREFERENCES", Path.Combine(Path.GetTempPath(), "selforder-test-preferences.json"));
		}

		static int FreePort()
		{
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			var port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Starts the app as the phone does, on fresh server data, basket and preferences, and waits for MainPage2.</summary>
		public static void Launch()
		{
			Post(Store.Url, "standin/reset");
			File.Delete(Environment.GetEnvironmentVariable("SELFORDER_PREFERENCES"));
			using (var connection = Database())
				foreach (var table in connection.Query<Name>("select name from sqlite_master where type = 'table'"))
					connection.Execute("delete from " + table.name);
			Presenter.Errors.Clear();
			AndroidHost.Program.Launch();
			Presenter.Run("show"); // the new app's screen, not the last test's
			Assert.True(Presenter.WaitFor("== MainPage2"), Presenter.Screen);
		}

		class Name { public string name { get; set; } }

		/// <summary>The app's basket database (DatabaseHelper's file), to read what the app stored.</summary>
		public static SQLite.SQLiteConnection Database() =>
			new SQLite.SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "dbSoft.db3"), true);

		/// <summary>The number the presenter gave the first tappable or input line that contains the text.</summary>
		public static string Mark(string text)
		{
			var line = Presenter.Screen.Split('\n').FirstOrDefault(l => Regex.IsMatch(l, @"^\s*\[\d+\]") && l.Contains(text));
			Assert.True(line != null, "no mark for '" + text + "' on\n" + Presenter.Screen);
			return Regex.Match(line, @"\[(\d+)\]").Groups[1].Value;
		}

		public static string Tap(string text) => Presenter.Run("tap " + Mark(text));

		public static string Type(string text, string value) => Presenter.Run("type " + Mark(text) + " " + value);

		public static string Answer(string answer = "") => Presenter.Run(("answer " + answer).Trim());

		public static string Back() => Presenter.Run("back");

		public static void WaitFor(string text, double seconds = 10) => Assert.True(Presenter.WaitFor(text, seconds), Presenter.Screen);

		/// <summary>A stand-in server's own endpoint (the store's staff, the gateway's test switch).</summary>
		public static string Post(string server, string path, string json = "") =>
			http.PostAsync(server.TrimEnd('/') + "/" + path, new StringContent(json)).Result.Content.ReadAsStringAsync().Result;

		public static string Get(string server, string path) => http.GetStringAsync(server.TrimEnd('/') + "/" + path).Result;
	}
}
