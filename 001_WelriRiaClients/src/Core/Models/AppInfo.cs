/*
 * Holds an app's icon, name and page size, and allocates a PageSize so it starts non-null.
 */
using WelriRia.Common;

namespace WelriRia.Clients.Core.Models
{
    public class AppInfo
    {
        public string appIcon;

        public string appName;

        public PageSize pageSize;

        public AppInfo()
        {
            pageSize = new PageSize();
        }
    }
}
