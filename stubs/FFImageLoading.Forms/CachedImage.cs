// Stands in for FFImageLoading.Forms' CachedImage, which no registry here serves. The app uses
// it as a plain image (Source, Aspect, IsVisible), so it is a Xamarin.Forms Image; the caching
// of decoded images is left out.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
