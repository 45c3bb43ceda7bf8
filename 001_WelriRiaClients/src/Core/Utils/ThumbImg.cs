using System.Collections.Generic;
using System.Linq;

namespace WelriRia.Clients.Core.Utils
{
    /// <summary>
    /// Fader-knob images as Base64 PNG: one per channel group (16), then the knob of an
    /// ungrouped channel last. The knob pictures are not shipped, so every entry is the same
    /// blank 1x1 placeholder.
    /// </summary>
    public static class ThumbImg
    {
        private const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=";

        public static readonly List<string> ListGroupImg = Enumerable.Repeat(BlankPng, 17).ToList();
    }
}
