/*
 * Counts locally stored items still waiting for upload and answers with an unsynced-items response
 * holding two report items, one for notice XML files and one for attached image files. It reads
 * the same folders SyncDataCommand sends from, without sending anything.
 */
using System.Collections.Generic;
using System.IO;

using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;

using Cybelor.PriroDor.Mobile.Common;
using static Cybelor.PriroDor.Mobile.Common.CommonNotifications;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.Model.VO;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Notice.Model.Proxy;

#pragma warning disable 108

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    public class UnsyncedItemsCheckCommand : SimpleCommand
    {
        // Methods
        public override void Execute(INotification notification)
        {
			var fs = this.Facade.RetrieveProxy<FileSystemProxy>();
			
			var sourcePath = Path.Combine("Notices", "Xmls");
            
            // The notice count uses only *.xml files, matching the files SyncDataCommand uploads.
            List<string> noticeNumbers = fs.GetFilesByPattern(sourcePath, "*.xml");
            
			int filesToSendCount = noticeNumbers.Count;
			DebugLog.WriteLine(DebugLevel.Info, "Found {0} unsynced notice files.", filesToSendCount);
			
			int imgCount = 0;
			var sourcePathIm = fs.GetDataFilePath(Path.Combine("Notices", "AttachedImgs"));
			// A missing attachment folder counts as zero images; otherwise every file in it
			// counts, whatever its extension.
			if(System.IO.Directory.Exists(sourcePathIm))
			{
				imgCount = System.IO.Directory.GetFiles(sourcePathIm).Length;
			}
			
            
            // With five notice files and two attachments, the body lists Notice with 5 and
            // NoticeImage with 2.
            this.SendNotification(CommonNotifications.UNSYNCED_ITEMS_RESPONSE,
                                  new List<SyncReportItem>
                                  {
                                      new SyncReportItem
                                      {
                                          ItemCount = filesToSendCount,
                                          ItemType = "Notice"
                                      },
                                      new SyncReportItem
                                      {
                                          ItemCount = imgCount,
                                          ItemType = "NoticeImage"
                                      }
                                  });
        }
    }
}
