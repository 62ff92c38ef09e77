using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    public class SearchNotification : Notification
    {
        public SearchNotification(string name, object body) : base(name, body) {  }

        public InventoryState InventoryState
        {
            get
            {
                return (InventoryState) Body;
            }
        }
    }

    class ScofflawSearchNotification : SearchNotification
    {
        public ScofflawSearchNotification(object body)
            : base(NAME, body)
        {
        }

        public static string NAME = "Parkers/Search_Scofflaw";
    
    }

    class ScofflawSearchCompleteNotification : SearchNotification
    {
        public ScofflawSearchCompleteNotification(object body)
            : base(NAME, body)
        {

        }
        public static string NAME = "Parkers/Search_Scofflaw_Complete";
        
    }
}
