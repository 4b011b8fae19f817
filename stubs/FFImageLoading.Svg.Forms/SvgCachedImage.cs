// Stand-in for the Xamarin.FFImageLoading.Svg.Forms package (not served here): only the members SelfOrder calls.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
	// SVG art is not drawn here; Source keeps the file name.
	public class SvgCachedImage : CachedImage { }
}
