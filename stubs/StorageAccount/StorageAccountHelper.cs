// Stand-in for the cloud storage account that holds the event uploader's extension DLLs (not reachable here).
// A container is a local folder: the container name the setting gives is the folder's path.
using System.IO;

namespace WeR.Infrastructure.StorageAccount
{
    public static class StorageAccountHelper
    {
        /// <summary>
        /// Copies every file of the container into <paramref name="targetPath"/> (made if missing).
        /// False, and nothing copied, when no container of that name exists.
        /// </summary>
        public static bool DownloadFilesFromContainerAsync(string containerName, string targetPath)
        {
            if (string.IsNullOrEmpty(containerName) || !Directory.Exists(containerName))
                return false;

            Directory.CreateDirectory(targetPath);
            foreach (var file in Directory.GetFiles(containerName))
            {
                File.Copy(file, Path.Combine(targetPath, Path.GetFileName(file)), true);
            }

            return true;
        }
    }
}
