// Stand-in for the Com.Airbnb.Xamarin.Forms.Lottie package (not served here): only the members SelfOrder calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Lottie.Forms
{
	public enum RepeatMode { Restart, Reverse }

	// Plays its file from the Android head's Assets (copied beside the exe) once, for the file's
	// duration, then raises OnFinishedAnimation on the main thread. Nothing is drawn.
	public class AnimationView : View
	{
		public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), propertyChanged: Restart);
		public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), false, propertyChanged: Restart);
		public static readonly BindableProperty RepeatModeProperty = BindableProperty.Create(nameof(RepeatMode), typeof(RepeatMode), typeof(AnimationView), RepeatMode.Restart);

		int play;

		public string Animation { get => (string)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
		public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
		public RepeatMode RepeatMode { get => (RepeatMode)GetValue(RepeatModeProperty); set => SetValue(RepeatModeProperty, value); }

		public event EventHandler OnFinishedAnimation;

		static void Restart(BindableObject view, object oldValue, object newValue)
		{
			var v = (AnimationView)view;
			if (v.AutoPlay && !string.IsNullOrEmpty(v.Animation))
				v.Play();
		}

		void Play()
		{
			var json = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", Animation)));
			var seconds = ((double)json["op"] - ((double?)json["ip"] ?? 0)) / (double)json["fr"];
			var id = ++play;
			Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(t => Device.BeginInvokeOnMainThread(() =>
			{
				if (id == play)
					OnFinishedAnimation?.Invoke(this, EventArgs.Empty);
			}));
		}
	}
}
