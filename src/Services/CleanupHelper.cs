using System;
using System.IO;
using System.Security.Cryptography;

using PrivacyGuard.Configuration;

namespace PrivacyGuard.Services
{
    /// <summary>
    /// File system helpers of the cleanup items.
    /// </summary>
    public abstract class CleanupHelper
    {
        /// <summary>
        /// Gets whether the folder exists; false for no path.
        /// </summary>
        public static bool DirectoryExists(string path)
        {
            return path != null && path != String.Empty && Directory.Exists(path);
        }

        /// <summary>
        /// Gets a profile for each folder in the AIM folder of the user's application data.
        /// </summary>
        public static UserProfile[] GetAolProfiles()
        {
            string aimPath = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData), "AIM");
            if (!DirectoryExists(aimPath))
            {
                return new UserProfile[0];
            }

            string[] directories = Directory.GetDirectories(aimPath);
            UserProfile[] profiles = new UserProfile[directories.Length];
            for (int i = 0; i < directories.Length; i++)
            {
                profiles[i] = new UserProfile();
                profiles[i].Name = Path.GetFileName(directories[i]);
                profiles[i].Path = directories[i];
            }
            return profiles;
        }

        /// <summary>
        /// Overwrites the file's bytes the given number of times, then deletes it.
        /// </summary>
        public static void SecureDelete(string path, int passes)
        {
            byte[] buffer = new byte[new FileInfo(path).Length];
            RandomNumberGenerator random = new RNGCryptoServiceProvider();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Write))
            {
                for (int i = 0; i < passes; i++)
                {
                    random.GetBytes(buffer);
                    stream.Position = 0;
                    stream.Write(buffer, 0, buffer.Length);
                    stream.Flush(true);
                }
            }
            File.Delete(path);
        }
    }
}
