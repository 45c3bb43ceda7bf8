/*
 * Page dimensions that default to 1280 by 600 when not assigned.
 */
namespace WelriRia.Clients.Core.Models
{
    public class PageSize
    {
        public int width = 1280;
        public int height = 600;

    }
}
