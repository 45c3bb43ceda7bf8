// Stands in for SkiaSharp.Views.Forms' SKPaintSurfaceEventArgs, which no registry here serves:
// the surface an SKCanvasView is drawing on and its size and format.
using System;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        internal SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
