/*
 * Copies a saved notice and its images from the data area into the backup area. The notification
 * body is a list of paths with the notice XML first and any image paths after it. Each path is
 * made relative and found under the data root. The XML keeps its relative place under the backup
 * root, while images go into a subfolder named after the notice number. Any exception is logged
 * and stops the remaining copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    using System.IO;

    using Cybelor.EvraRen.Diagnostics;
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.EvraRen.MVC.Patterns;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Common.View;

    /// <summary>
    /// Backups the xml notice files and its associated jpg files
    /// </summary>
    public class BackupNoticeFilesCommand :
        SimpleCommand
    {
        /// <summary>
        /// The notification
        /// </summary>
        public const string NOTIFICATION = "Common/BackupNoticeFilesCommand";

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="notification">String list with the xml file path first followed by the image paths</param>
        public override void Execute(
            INotification notification)
        {
            try
            {
                // A body of any other type gives null, and then the command does nothing.
                var noticeFiles = notification.Body as List<string>;

                if (noticeFiles != null && noticeFiles.Any())
                {
                    var fsp = this.Facade.RetrieveProxy<FileSystemProxy>();

                    if(!Directory.Exists(fsp.BackupPath))
                    {
                        Directory.CreateDirectory(fsp.BackupPath);                        
                    }

                    var noticeXmlPath = fsp.GetDataFilePath(fsp.GetRelativePath(noticeFiles[0]));

                    if(File.Exists(noticeXmlPath))
                    {
                        // File.Copy is called without overwrite, so an existing backup file makes
                        // it throw; the catch logs the exception and no images are copied.
                        File.Copy(noticeXmlPath, fsp.GetBackupFilePath(fsp.GetRelativePath(noticeFiles[0])));
                    }

                    // The notice number is the XML file name without its extension; for example,
                    // 1234.xml gives 1234.
                    var noticeNumber = Path.GetFileNameWithoutExtension(noticeXmlPath);

                    if(noticeFiles.Count() > 1)
                    {
                        for (var i = 1; i < noticeFiles.Count; i++)
                        {
                            var imagePath = fsp.GetDataFilePath(fsp.GetRelativePath(noticeFiles[i]));

                            if(File.Exists(imagePath))
                            {
                                // For an image whose relative directory is Notices/AttachedImgs
                                // and a notice numbered 1234, a.jpg is backed up as
                                // Notices/AttachedImgs/1234/a.jpg, which is the per-notice folder
                                // EnsureNoticesUploadedCommand later reads.
                                File.Copy(imagePath, fsp.GetBackupFilePath(Path.Combine(Path.Combine(fsp.GetRelativePath(Path.GetDirectoryName(noticeFiles[i])), noticeNumber), Path.GetFileName(noticeFiles[i]))));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteException(ex);
            }
        }
    }
}
