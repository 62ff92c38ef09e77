/*
 * Carries a SaveNoticePackage as the notification body under a fixed name; Package reads and
 * writes that same Body, casting it back on read.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Controller
{
    public class SaveNoticeNotification : Notification
    {
        public const string NAME = "NoticeModule/Save_Notice";

        public SaveNoticePackage Package
        {
            get { return (SaveNoticePackage) Body; }
            set { Body = value; }
        }

        public SaveNoticeNotification(SaveNoticePackage package) : base(NAME, package)
        {
        }
    }
}
