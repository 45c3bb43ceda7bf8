using System.IO.Compression;
using System.Text;

namespace WelriRia.Common
{
    public class ZipHelper
    {
        /// <summary>
        /// Text from its packed form: Base64 of the GZip of the UTF-8 text.
        /// </summary>
        public static string Decompress(string text)
        {
            using (var input = new MemoryStream(Convert.FromBase64String(text.Trim())))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
