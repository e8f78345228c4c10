/*
 * Gives each run its own temporary root folder and creates uniquely named subfolders in it on
 * request. The constructor first deletes every folder in the system temp path whose name starts
 * with the prefix, then creates a new root named with the prefix plus a GUID.
 */
using System;
using System.IO;

namespace TeachMe.Application
{
    public class TemporaryContentManager
    {
        private const string Prefix = "TeachMe-";

        private readonly string _rootTempDirectory;

        public TemporaryContentManager()
        {
            // Failures, such as a folder still in use, are only logged, so construction continues.
            Clean();

            _rootTempDirectory = Path.Combine(Path.GetTempPath(), Prefix + Guid.NewGuid());
            Directory.CreateDirectory(_rootTempDirectory);
        }

        public string CreateTempDirectory()
        {
            // Each call creates a new GUID-named folder. Nothing here deletes these folders until
            // another instance's Clean runs.
            string directory = Path.Combine(_rootTempDirectory, Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            return directory;
        }

        private static void Clean()
        {
            //clean up temporary directories - from propably not only this running instance :-)
            string[] directories = Directory.GetDirectories(Path.GetTempPath(), Prefix + "*", SearchOption.TopDirectoryOnly);
            foreach (string directory in directories)
            {
                try
                {
                    Directory.Delete(directory, true);
                }
                catch (Exception ex)
                {
                    Logging.Error(typeof(TemporaryContentManager), ex, "Temporary directory can not be deleted '{0}'.", directory);
                }
            }
        }
    }
}
