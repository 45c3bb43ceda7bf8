/*
 * Adds text content, font sizes and foreground and background colours, all stored as strings or
 * numbers, to the base control model.
 */
namespace WelriRia.Clients.InfiniteModels
{
    public class IFLabel : IFControlBase
    {
        public float FSize { get; set; }
        public float MFontSize { get; set; }
        public string BgGround { get; set; }
        public string FgGround { get; set; }
        public string Text { get; set; }
        public string BgColor { get; set; }
        public string FgColor { get; set; }
    }
}
