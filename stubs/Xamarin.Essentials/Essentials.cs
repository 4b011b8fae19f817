// Stand-in for the Xamarin.Essentials package (its library for this runtime throws): only the members SelfOrder calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
	// Kept in a JSON file: $SELFORDER_PREFERENCES, else SelfOrder/preferences.json in the user's local data folder.
	public static class Preferences
	{
		static readonly object gate = new object();

		static string FilePath => Path.GetFullPath(Environment.GetEnvironmentVariable("SELFORDER_PREFERENCES")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SelfOrder", "preferences.json"));

		/// <summary>
		/// Values live in this one file, read whole on every call and shared by any process given
		/// the same path, where Xamarin.Essentials keeps them in the app's own Android shared
		/// preferences.
		/// </summary>
		static Dictionary<string, string> Load() => File.Exists(FilePath)
			? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
			: new Dictionary<string, string>();

		static void Save(Dictionary<string, string> values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
		}

		public static bool ContainsKey(string key)
		{
			lock (gate)
				return Load().ContainsKey(key);
		}

		public static void Remove(string key)
		{
			lock (gate)
			{
				var values = Load();
				if (values.Remove(key))
					Save(values);
			}
		}

		public static int Get(string key, int defaultValue)
		{
			lock (gate)
				return Load().TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void Set(string key, int value)
		{
			lock (gate)
			{
				var values = Load();
				values[key] = value.ToString(CultureInfo.InvariantCulture);
				Save(values);
			}
		}
	}

	// What the phone would open outside the app goes to the presenter as "Host.Open".
	static class Host
	{
		public static void Open(string uri) => MessagingCenter.Send<object, string>(Application.Current ?? new object(), "Host.Open", uri);
	}

	public static class PhoneDialer
	{
		public static void Open(string number) => Host.Open("tel:" + number);
	}

	public static class Email
	{
		public static Task ComposeAsync(EmailMessage message)
		{
			var uri = "mailto:" + string.Join(",", message.To ?? new List<string>());
			if (message.Subject != null)
				uri += "?subject=" + Uri.EscapeDataString(message.Subject);
			Host.Open(uri);
			return Task.CompletedTask;
		}
	}

	public class EmailMessage
	{
		public string Subject { get; set; }
		public List<string> To { get; set; }
	}

	public static class DeviceInfo
	{
		public static DevicePlatform Platform => new DevicePlatform(Device.RuntimePlatform);
	}

	public readonly struct DevicePlatform
	{
		readonly string name;

		public DevicePlatform(string name) => this.name = name;

		public override string ToString() => name ?? string.Empty;
	}
}
