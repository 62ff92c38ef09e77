/*
 * Cleans files at startup using FileSystemProxy paths: jpg files in the data root, print images
 * older than two days under Notices/PrintImgs, data files last accessed over five days ago and log
 * files last accessed over fourteen days ago. Errors are caught per file, and the two tree walks
 * skip any subfolder named notices.
 */
using System;
using System.IO;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
    class StartupCleanupCommand : SimpleCommand
    {
        /// <summary>
        /// Age limits in days: files under the data root use 5, the log folder uses 14.
        /// </summary>
        private const int DAYS_FOR_EXPIRATION = 5;
        private const int DAYS_FOR_EXPIRATION_LOGS = 14;

        public override void Execute(INotification notification)
        {
            var fsProxy = Facade.RetrieveProxy<FileSystemProxy>();

            //to delete all temp images
            foreach (var file in fsProxy.GetFilesByPattern(fsProxy.DataRootPath, "*.jpg"))
            {
                // Each name from GetFilesByPattern gets a .jpg suffix and is resolved against the
                // data folder before deletion.
                var fileName = string.Format("{0}.jpg", file);
                var filePath = fsProxy.GetDataFilePath(fileName);
                fsProxy.DeleteFile(filePath);
            }


            var printFsPath = fsProxy.GetDataFilePath(Path.Combine("Notices", "PrintImgs"));
            if (Directory.Exists(printFsPath))
            {
                var printFolders = Directory.GetDirectories(printFsPath);

                foreach (var folder in printFolders)
                {
                    var fullFolderPath = Path.Combine(printFsPath, folder);

                    foreach (var file in Directory.GetFiles(fullFolderPath))
                    {
                        try
                        {
                            //to delete expired print images
                            if (File.GetLastWriteTime(Path.Combine(fullFolderPath, file)) < DateTime.Now.Subtract(new TimeSpan(2, 0, 0, 0)))
                            {
                                File.Delete(Path.Combine(fullFolderPath, file));
                            }
                        }
                        catch (IOException) {}
                        catch (Exception ex)
                        {
                            // IOExceptions, such as a file in use, are skipped silently; other
                            // errors are logged and the loop moves on.
                            DebugLog.WriteException(ex);
                        }
                    }
                }
            }


            //to remove expired files from data folder
            DeleteDirectoryFiles(fsProxy.DataRootPath, DateTime.Now.Subtract(new TimeSpan(DAYS_FOR_EXPIRATION, 0, 0, 0)));

            //to remove expired files from logs folder
            DeleteDirectoryFiles(Path.GetDirectoryName(fsProxy.GetLogFilePath()), DateTime.Now.Subtract(new TimeSpan(DAYS_FOR_EXPIRATION_LOGS, 0, 0, 0)));
        }

        /// <summary>
        /// Deletes files in path last accessed before dateOlderThen, then recurses into each
        /// subfolder except one named notices in any letter case, which keeps that tree out of this
        /// age rule.
        /// </summary>
        private static void DeleteDirectoryFiles(string path, DateTime dateOlderThen)
        {
            var files = Directory.GetFiles(path);
            foreach (var file in files)
            {
                var fullPath = Path.Combine(path, file);
                if (File.Exists(fullPath) && File.GetLastAccessTime(fullPath) < dateOlderThen)
                {
                    try
                    {
                        File.Delete(fullPath);
                    }
                    catch (Exception) {}
                }
            }

            var subDirectories = Directory.GetDirectories(path);
            foreach (var dir in subDirectories)
            {
                if (Path.GetFileName(dir).ToLower() != "notices")
                {
                    DeleteDirectoryFiles(Path.Combine(path, dir), dateOlderThen);
                }
            }
        }
    }
}
