// Stand-in for Xamarin.FFImageLoading.Forms, which the package registry here does not serve: an
// image with the properties LitCandlePage sets. There is no renderer here, so nothing is drawn.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool DownsampleToViewSize { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }
    }
}
