using Xunit;

// The app's tests share Xamarin.Forms' static state (Application.Current, Device), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
