/*
 * Field shape: Simple is 0 and Collection is 1.
 */
namespace WelriRia.Clients.InfiniteModels
{
    public enum CompileFiledType
    {
        Simple, Collection
    }
}
