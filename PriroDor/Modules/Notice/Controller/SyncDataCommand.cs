/*
 * Uploads pending notices and their attached images, reporting progress through sync
 * notifications. Execute announces the sync, then runs SendPendingNotices on a thread-pool thread,
 * so all later notifications come from that thread. Without HTTP access it stops early; otherwise
 * each saved notice XML is loaded, paired with a print image if one exists, and put through the
 * notice proxy, and then SendImageFiles handles attachments. One success flag gathers every step's
 * outcome for the End notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications.Sync;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
using Cybelor.PriroDor.Mobile.Modules.Notice.View;

#pragma warning disable 108

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    public class SyncDataCommand : SimpleCommand
    {
        public const string NAME = "Notice/Sync_Data_Command";

        // Methods
        public override void Execute(INotification notification)
        {

        	this.SendNotification(new Acknowledge
				(
				NAME,
				"Sending notices"
				)
        	);

            // Queuing the work returns control at once, so the long upload does not block the
            // caller.
            ThreadPool.QueueUserWorkItem(delegate(object param0)
            {
                this.SendPendingNotices(false);
            }
            );

        }

        /// <summary>
        /// With inBackground true no End notification is sent on either path; Execute always passes
        /// false.
        /// </summary>
        public void SendPendingNotices(bool inBackground)
        {

            if(!this.Facade.RetrieveProxy<NetworkProxy>().HasHttpAccess)
            {
                if(!inBackground)
                {
                    this.SendNotification(new Cybelor.PriroDor.Mobile.Common.CommonNotifications.Sync.End(NAME, false));
                }
                return;
            }

            this.SendNotification("Notices/EnsureNoticesUploaded");

            var success = true;
			
            // Proxies
            NoticeProxy proxy = base.Facade.RetrieveProxy<NoticeProxy>();

            if (proxy == null)
            {
                proxy = new NoticeProxy();

                base.Facade.RegisterProxy(proxy);
            }
			
            FileSystemProxy fsProxy = base.Facade.RetrieveProxy<FileSystemProxy>();

			string sourcePath = Path.Combine("Notices", "Xmls");
			
            // Send Pending Notices:
            List<string> noticeNumbers = fsProxy.GetFilesByPattern(sourcePath, "*.xml");
			int filesToSendCount = noticeNumbers.Count;
			
            DebugLog.WriteLine(DebugLevel.Info, "Found {0} notice files.", filesToSendCount);
            // The step count equals the file count and each loop pass reports one step, so four
            // files give four Progress(1) notifications.
            this.SendNotification(new SetSteps(NAME, filesToSendCount));
			
            // Send the notices
			foreach (var noticeNumber in noticeNumbers)
			{
				// Each entry is treated as a bare notice number, because .xml is appended here to
				// rebuild its file name.
				string sourceRelPath = Path.Combine(sourcePath, noticeNumber + ".xml");
				
				// Load the file
				var noticeDoc = fsProxy.LoadXmlDataFile(sourceRelPath);
				
				// Check if there's a print image for this notice:
				byte[] printImg = null;
				var printDirPath = fsProxy.GetDataFilePath(Path.Combine("Notices", "PrintImgs"));
				
				if(System.IO.Directory.Exists(printDirPath))
				{
				
					string[] locDirs = System.IO.Directory.GetDirectories(printDirPath);
					
					// The search stops at the first location directory holding an image for this
					// notice.
					foreach (var locDir in locDirs) 
					{
						printImg = GetPrintImage(printDirPath, locDir, noticeNumber);
						
						if(printImg != null)
							break;					
					}
					
				}
				
				
				// Update the record:
				try
				{
					proxy.PutNotice(noticeDoc, printImg, noticeNumber, null, false, false);
					
					// Once false the flag stays false, but the loop goes on: with three files
					// where the second fails, files one and three are still sent and End reports
					// false.
					success = success
								  && proxy.PutNoticeSuccess;
					proxy.CheckNoticeNumberBoook(false);
				}
				catch(System.Exception e)
				{
					// An exception fails only this notice; it is logged and the next file is still
					// processed.
					DebugLog.WriteException(e);
					success = false;
				}

                SendNotification(new Progress(NAME, 1));
			}
			
			// Update attached image:
			success &= SendImageFiles();
			
			
			if (!inBackground)
			{
                SendNotification(new End(NAME, success));
			}
			
        }
        
        /// <summary>
        /// Looks in one location directory, preferring a .txt file over a .png; returns null when
        /// neither exists, otherwise the file's bytes.
        /// </summary>
        private static byte[] GetPrintImage(string printDir, string locDir, string noticeNum)
        {
        	byte[] data = null;
        	var data_file = Path.Combine(printDir, locDir);
			data_file = Path.Combine(data_file, noticeNum + ".txt"); 
			if(!System.IO.File.Exists(data_file))
			{
				data_file = Path.Combine(printDir, locDir);
				data_file = Path.Combine(data_file, noticeNum + ".png");
			}
			if(System.IO.File.Exists(data_file))
			{
				using (var fs = System.IO.File.OpenRead(data_file))
	        	{
					data = new byte[fs.Length];
					fs.Read(data, 0 , data.Length);
	      		}
			}
			return data;
        }
        
        /// <summary>
        /// Returns true when the folder is missing or every upload succeeds. Only sent files are
        /// deleted, so failed ones stay for the next sync. The caller's non-short-circuit &amp;=
        /// runs this even after notice failures, and it relies on the NoticeProxy registered in
        /// SendPendingNotices.
        /// </summary>
        private bool SendImageFiles()
        {
        	var success = true;
			
			var fs = this.Facade.RetrieveProxy<FileSystemProxy>();
			var proxy = this.Facade.RetrieveProxy<NoticeProxy>();
			
			var sourcePath = fs.GetDataFilePath(Path.Combine("Notices", "AttachedImgs"));
			if(System.IO.Directory.Exists(sourcePath))
			{
				
				string[] files = System.IO.Directory.GetFiles(sourcePath);
				
				foreach (var file in files) 
				{
					try
					{
						var img = fs.DeserializeObjectFromFile<NoticeImage>(Path.Combine(sourcePath, file));
					
						if(proxy.PutNoticeImage(img))
						{
							fs.DeleteFile(file);
						}
						else
						{
							success = false;
						}
					}
					catch(Exception ex)
					{
						DebugLog.WriteException(ex);
						success = false;
					}
				}
				
			}
			return success;
        }
    }
}
