// Stand-in for the Xam.Plugin.Media package (not served here): only the members SelfOrder calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Plugin.Media
{
	public static class CrossMedia
	{
		public static IMedia Current { get; } = new MediaImplementation();
	}

	// The phone's gallery: the presenter asks for a file path ("Host.PickPhoto"); no answer = cancelled.
	class MediaImplementation : IMedia
	{
		public Task<bool> Initialize() => Task.FromResult(true);

		public bool IsPickPhotoSupported => true;

		public async Task<MediaFile> PickPhotoAsync()
		{
			var tcs = new TaskCompletionSource<string>();
			MessagingCenter.Send<object, TaskCompletionSource<string>>(Application.Current ?? new object(), "Host.PickPhoto", tcs);
			var path = await tcs.Task;
			return string.IsNullOrEmpty(path) ? null : new MediaFile(path);
		}
	}
}

namespace Plugin.Media.Abstractions
{
	public interface IMedia
	{
		Task<bool> Initialize();
		bool IsPickPhotoSupported { get; }
		Task<MediaFile> PickPhotoAsync();
	}

	public class MediaFile
	{
		public MediaFile(string path) => Path = path;

		public string Path { get; }

		public Stream GetStream() => File.OpenRead(Path);
	}
}
