namespace WelriRia.Common
{
    /// <summary>
    /// A control that belongs to a sub-page of its layout page: it is shown while the page button
    /// with the same SkipPageID is selected.
    /// </summary>
    public interface ISkipPage
    {
        string SkipPageID { get; set; }
    }
}
