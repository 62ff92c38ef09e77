using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View.CheckerNotes
{
    /// <summary>
    /// Shows the checker notes of the current location.
    /// </summary>
    class CheckerNotesMediator : MicroFormMediator<CheckerNotesView>
    {
        public const string NAME = "Shell/CheckerNotesMediator";

        public CheckerNotesMediator()
            : base(NAME)
        {
        }

        public override void OnViewCreated()
        {
            base.OnViewCreated();

            var location = Location.Current;
            ViewComponent.Panel.Text = location != null ? location.CheckerNote : "";
        }

        public override ShellConfiguration ConfigureShell()
        {
            return new ShellConfiguration
            {
                ScreenTitle = Location.Current != null ? Location.Current.Name : "Location Details"
            };
        }
    }
}
