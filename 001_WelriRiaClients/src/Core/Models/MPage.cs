/*
 * Describes one page: its name, index, background image and color, and a list of elements of any
 * ElementBase-derived type.
 */
using System.Collections.Generic;

namespace WelriRia.Clients.Core.Models
{
    public class MPage
    {
        public string name;

        public int index;

        public MImage image;

        public bool usingGlobalBackground;

        /// <summary>
        /// Initialized inline, so a new page has an empty element list rather than null.
        /// </summary>
        public List<ElementBase> uiElements = new List<ElementBase>();

        public BackgroundColor backgroundColor;

        public MPage()
        {
            image = new MImage();
            backgroundColor = new BackgroundColor();
        }
    }
}
