/*
 * Reads the mediator name from the launching intent's extras, fetches that mediator from the
 * facade, and keeps its view component as this activity's MicroFormView.
 */
using System.Text;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View {
	public class DroidActivity : Activity {
		public MicroFormView View { get; set; }
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var mediatorName = Intent.Extras.GetString("Mediator Name");
			var mediator = Facade.Instance.RetrieveMediator(mediatorName);
			// This cast throws InvalidCastException if the mediator's view component is some other
			// type.
			View = (MicroFormView)mediator.ViewComponent;
		}
	}
}
