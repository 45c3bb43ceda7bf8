/*
 * Appends a segment to the builder's path with Path.Combine; a rooted segment replaces the
 * existing path.
 */
using System.IO;

namespace WelriRia.Clients.Core.Extensions
{
    public static class UriBuilderExtensions
    {
        internal static void AppendToPath(this System.UriBuilder builder, string pathToAdd)
        {
            builder.Path = Path.Combine(builder.Path, pathToAdd);
        }
    }
}
