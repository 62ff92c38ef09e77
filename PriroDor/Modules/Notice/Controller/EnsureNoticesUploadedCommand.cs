/*
 * Reconciles backed-up notices with the server. Any XML in the backup folder whose file is no
 * longer in the data folder counts as a candidate. The names of these candidates are sent to the
 * NoticeProxy, which returns the ones the server lacks. Notices the server already has are removed
 * from the backup, along with their image folders. Notices the server lacks are copied back into
 * the data folders, overwriting any existing files. Without a backup XML folder the command does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using Cybelor.EvraRen.Diagnostics;
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;

    /// <summary>
    /// Checks if all saved notices are uploaded. It asks the server which of the backed up notices missing from the data path it lacks;
    /// notices the server already has are cleared from the backup path and the ones it lacks are copied back to the data path.
    /// </summary>
    public class EnsureNoticesUploadedCommand : SimpleCommand
    {
        /// <summary>
        /// The notification
        /// </summary>
        public const string NOTIFICATION = "Notices/EnsureNoticesUploaded";

        /// <summary>
        /// Ensures that all files have been uploaded to the server and moves them to the data path after server returns all missing files.
        /// </summary>
        /// <param name="notification">The notification</param>
        public override void Execute(INotification notification)
        {
            FileSystemProxy fsp = this.Facade.RetrieveProxy<FileSystemProxy>();

            var backupXmlNoticesPath = Path.Combine(fsp.BackupPath, Path.Combine("Notices", "Xmls"));
            var dataXmlNoticesPath = Path.Combine(fsp.DataRootPath, Path.Combine("Notices", "Xmls"));
            var backupImgNoticesPath = Path.Combine(fsp.BackupPath, Path.Combine("Notices", "AttachedImgs"));
            var dataImgNoticesPath = Path.Combine(fsp.DataRootPath, Path.Combine("Notices", "AttachedImgs"));

            // Holds notice numbers, which are file names without the .xml extension, because these
            // are what the server is asked about and what the backup image folders are named
            // after.
            var localMissingNotices = new List<string>();

            if (Directory.Exists(backupXmlNoticesPath))
            {
                var backupXmlNotices = Directory.GetFiles(backupXmlNoticesPath);

                foreach (var bxn in backupXmlNotices)
                {
                    var dataPath = Path.Combine(dataXmlNoticesPath, Path.GetFileName(bxn));

                    // A notice still in the data folder is skipped, so only backed-up notices that
                    // have left the data area are checked.
                    if(!File.Exists(dataPath))
                    {
                        localMissingNotices.Add(Path.GetFileNameWithoutExtension(bxn));
                    }
                }

                // Fetches the shared proxy, or creates and registers one so later commands reuse
                // it.
                var noticeProxy = this.Facade.RetrieveProxy<NoticeProxy>(); 
                if (noticeProxy == null)
                {
                    noticeProxy = new NoticeProxy();
                    this.Facade.RegisterProxy(noticeProxy);
                }

                try
                {
                    // The server is asked nothing when no notice is missing locally.
                    if(localMissingNotices.Any())
                    {
                        var serverMissingNotices = noticeProxy.ReturnMissingNotices(localMissingNotices.ToArray());

                        // Keeps local candidates that are absent from the server's answer. For
                        // example, local {A, B, C} with server-missing {B} gives A and C to
                        // delete.
                        var filesToDelete = localMissingNotices.Where(fileToTest => serverMissingNotices.All(missingFile => fileToTest != missingFile))
                            .ToList();

                        foreach (var ftd in filesToDelete)
                        {
                            var pathToXmlFile = Path.Combine(backupXmlNoticesPath, ftd + ".xml");
                            if(File.Exists(pathToXmlFile))
                            {
                                File.Delete(pathToXmlFile);
                            }

                            // Images were backed up into a folder named after the notice number,
                            // so the whole folder is deleted recursively.
                            pathToXmlFile = Path.Combine(backupImgNoticesPath, ftd);
                            if (Directory.Exists(pathToXmlFile))
                            {
                                Directory.Delete(pathToXmlFile, true);
                            }
                        }

                        foreach (var smn in serverMissingNotices)
                        {
                            var pathToXmlFile = Path.Combine(backupXmlNoticesPath, smn + ".xml");
                            if (File.Exists(pathToXmlFile))
                            {
                                // Restoring the XML to the data folder also means that a later run
                                // no longer counts this notice as missing, because its data file
                                // exists again.
                                File.Copy(pathToXmlFile, Path.Combine(dataXmlNoticesPath, smn + ".xml"), true);
                            }

                            pathToXmlFile = Path.Combine(backupImgNoticesPath, smn);
                            if (Directory.Exists(pathToXmlFile))
                            {
                                foreach (var f in Directory.GetFiles(pathToXmlFile))
                                {
                                    // Images are copied flat into the data image folder without
                                    // the per-notice subfolder, and overwrite any file of the same
                                    // name.
                                    File.Copy(f, Path.Combine(dataImgNoticesPath, Path.GetFileName(f)), true);
                                }   
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Server or file errors are only logged, so any deletes and copies finished
                    // before the failure stay in place.
                    DebugLog.WriteException(ex);
                }
            }
        }
    }
}
