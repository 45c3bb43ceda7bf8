// The app imports these namespaces of the common library without using a member from them. A
// namespace exists in a compiled library only through a type in it, hence one empty marker each.
namespace WelriRia.Common.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace WelriRia.Common.Logs.Helper
{
    internal static class NamespaceMarker
    {
    }
}

namespace WelriRia.Common.Utilities
{
    internal static class NamespaceMarker
    {
    }
}
