/*
 * Parameterless notification whose name is the constant below; it sets nothing else.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Shell.Controller
{
	class ApplicationStartupNotification : Notification
    {
	    public const string NAME = "Application/Startup";

		public ApplicationStartupNotification() : base(NAME)
		{
		}
	}
}
