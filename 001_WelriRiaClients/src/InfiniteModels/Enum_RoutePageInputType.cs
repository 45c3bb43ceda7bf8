/*
 * Route page side: INPUT is 0 and OUTPUT is 1.
 */
namespace WelriRia.Clients.InfiniteModels
{
    public enum Enum_RoutePageInputType
    {
        INPUT,
        OUTPUT,
    }
}
