// Stands in for SkiaSharp.Views.Forms' SKCanvasView, which no registry here serves. With no
// screen to draw on, the view draws off screen: InvalidateSurface makes a raster SKSurface of the
// view's size (its requested size while it is not laid out yet), raises PaintSurface on it on
// the calling thread and keeps what was drawn in LastImage, so it can be read back. As the
// platform does, the view also draws itself when it gets a new size. The phone has density 1,
// so one pixel is one unit whether or not IgnorePixelScaling is set.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        private const double Density = 1;

        public static readonly BindableProperty IgnorePixelScalingProperty =
            BindableProperty.Create(nameof(IgnorePixelScaling), typeof(bool), typeof(SKCanvasView), false);

        public bool IgnorePixelScaling
        {
            get { return (bool)GetValue(IgnorePixelScalingProperty); }
            set { SetValue(IgnorePixelScalingProperty, value); }
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// The image the last drawing produced, or null before the view first drew.
        /// </summary>
        public SKImage LastImage { get; private set; }

        public void InvalidateSurface()
        {
            var width = Width > 0 ? Width : WidthRequest;
            var height = Height > 0 ? Height : HeightRequest;
            if (width <= 0 || height <= 0)
            {
                return;
            }
            var scale = IgnorePixelScaling ? 1 : Density;
            var info = new SKImageInfo((int)Math.Ceiling(width * scale), (int)Math.Ceiling(height * scale));
            using (var surface = SKSurface.Create(info))
            {
                surface.Canvas.Clear(SKColors.Transparent);
                PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
                LastImage = surface.Snapshot();
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
