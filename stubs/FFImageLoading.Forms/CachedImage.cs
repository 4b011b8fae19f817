// Stand-in for the Xamarin.FFImageLoading.Forms package with the core and Transformations types it uses (not served here): only the members SelfOrder calls.
using System;
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
	// Images are not drawn here; the view keeps what the app sets.
	public class CachedImage : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
		public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
		public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
		public static readonly BindableProperty FadeAnimationEnabledProperty = BindableProperty.Create(nameof(FadeAnimationEnabled), typeof(bool), typeof(CachedImage), true);
		public static readonly BindableProperty FadeAnimationDurationProperty = BindableProperty.Create(nameof(FadeAnimationDuration), typeof(int), typeof(CachedImage), 0);
		public static readonly BindableProperty LoadingDelayProperty = BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);
		public static readonly BindableProperty CacheDurationProperty = BindableProperty.Create(nameof(CacheDuration), typeof(TimeSpan?), typeof(CachedImage));
		public static readonly BindableProperty LoadingPlaceholderProperty = BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage));
		public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), defaultValueCreator: b => new List<ITransformation>());

		[TypeConverter(typeof(ImageSourceConverter))]
		public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
		public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
		public bool DownsampleToViewSize { get => (bool)GetValue(DownsampleToViewSizeProperty); set => SetValue(DownsampleToViewSizeProperty, value); }
		public bool FadeAnimationEnabled { get => (bool)GetValue(FadeAnimationEnabledProperty); set => SetValue(FadeAnimationEnabledProperty, value); }
		public int FadeAnimationDuration { get => (int)GetValue(FadeAnimationDurationProperty); set => SetValue(FadeAnimationDurationProperty, value); }
		public int LoadingDelay { get => (int)GetValue(LoadingDelayProperty); set => SetValue(LoadingDelayProperty, value); }
		public TimeSpan? CacheDuration { get => (TimeSpan?)GetValue(CacheDurationProperty); set => SetValue(CacheDurationProperty, value); }
		[TypeConverter(typeof(ImageSourceConverter))]
		public ImageSource LoadingPlaceholder { get => (ImageSource)GetValue(LoadingPlaceholderProperty); set => SetValue(LoadingPlaceholderProperty, value); }
		public List<ITransformation> Transformations { get => (List<ITransformation>)GetValue(TransformationsProperty); set => SetValue(TransformationsProperty, value); }
	}

	// "http(s)://..." is a download, anything else a file shipped with the app.
	public class ImageSourceConverter : TypeConverter
	{
		public override object ConvertFromInvariantString(string value)
		{
			if (string.IsNullOrWhiteSpace(value))
				return null;
			return Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http") ? ImageSource.FromUri(uri) : ImageSource.FromFile(value);
		}
	}
}

namespace FFImageLoading.Work
{
	public interface ITransformation
	{
		string Key { get; }
	}
}

namespace FFImageLoading.Transformations
{
	/// <summary>
	/// This stub only supplies Key and never touches pixels, unlike the library's grayscale
	/// transformation, which turns the loaded image grey.
	/// </summary>
	public class GrayscaleTransformation : Work.ITransformation
	{
		public string Key => "GrayscaleTransformation";
	}
}

namespace FFImageLoading.Config
{
	public class Configuration
	{
		public static Configuration Default { get; } = new Configuration();

		// The client image downloads would use.
		public System.Net.Http.HttpClient HttpClient { get; set; }
	}
}
