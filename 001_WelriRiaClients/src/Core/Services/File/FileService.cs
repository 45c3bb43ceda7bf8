/*
 * Every method that takes a file name joins it to the LocalApplicationData folder through
 * GetLocalAppDataPath, so callers pass bare names such as defaultConfig.data. Failures differ by
 * method: a missing embedded resource gives null, reading a missing local file throws, and a
 * failed write gives false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace WelriRia.Clients.Core.Services.File
{
    /// <summary>
    /// Files in the application's data folder (LocalApplicationData, where the app keeps
    /// defaultUser.data and defaultConfig.data) and resources embedded in this assembly.
    /// </summary>
    public class FileService : IFileService
    {
        /// <summary>
        /// Resources are looked up only in the assembly that holds FileService, so a resource
        /// embedded in another assembly is not found.
        /// </summary>
        private static readonly Assembly CurrentAssembly = typeof(FileService).Assembly;

        public List<string> GetEmbeddedResourceNames()
        {
            return CurrentAssembly.GetManifestResourceNames().ToList();
        }

        /// <summary>
        /// Returns null when the assembly has no resource of that name.
        /// </summary>
        public string ReadStringFromAssemblyEmbeddedResource(string path)
        {
            // C# allows a using over a null value, so the null check can sit inside the using
            // block.
            using (Stream stream = CurrentAssembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                {
                    return null;
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public string ReadStringFromLocalAppDataFolder(string fileName)
        {
            // Throws when the file does not exist; ExistsInLocalAppDataFolder can be called first.
            return System.IO.File.ReadAllText(GetLocalAppDataPath(fileName));
        }

        public bool WriteStringToLocalAppDataFolder(string fileName, string textToWrite)
        {
            try
            {
                // WriteAllText creates the file or overwrites it. Any exception becomes false, so
                // the caller gets no detail about the failure.
                System.IO.File.WriteAllText(GetLocalAppDataPath(fileName), textToWrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ExistsInLocalAppDataFolder(string fileName)
        {
            return System.IO.File.Exists(GetLocalAppDataPath(fileName));
        }

        private static string GetLocalAppDataPath(string fileName)
        {
            // If fileName is a rooted path, Path.Combine returns it unchanged, and the file then
            // lies outside the data folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
        }
    }
}
