/*
 * Asks the user to confirm logoff and applies the answer to LocationProxy. In the
 * closed-but-uncommitted state the prompt offers to commit. If the location allows exit without
 * commit, a custom option is added; otherwise a plain confirmation is shown. OnLogoffResult clears
 * the location, committing only on OK in the uncommitted state. It then sets whether exit is
 * allowed and signals WaitForLocation.
 */
using System.Windows.Forms;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	internal class LogoffLocationCommand : SimpleCommand
	{
		/// <summary>
		/// Inventory state value that selects the commit prompt and decides whether OK commits.
		/// </summary>
		private const int ST_CLOSED_UNCOMMITTED = 2;

		public override void Execute(Cybelor.EvraRen.MVC.Interfaces.INotification notification)
		{
			base.Execute(notification);

			var invP = Facade.RetrieveProxy<InventoryProxy>();

			if (invP.InventoryHeader.InventoryState == ST_CLOSED_UNCOMMITTED)
			{
				// Prompt user to Commit, but present option for aborting

				var dialog = new MessageDialog
					{
							Message = "Logoff and commit Inventory changes?",
					};
				if (Location.Current.SettingValues.GetBool(Common.Model.Location.Settings.ALLOW_EXIT_NO_COMMIT, false))
				{
					dialog.CustomText = "Logoff without commit";
				}

				dialog.Result += OnLogoffResult;

				SendNotification(new ShellModalDialogNotification(dialog));
			}
			else
			{
				var dialog = new MessageDialog
					{
							Message = "Are you sure you want to Logoff?",
					};

				dialog.Result += OnLogoffResult;

				SendNotification(new ShellModalDialogNotification(dialog));
			}

		}

		private void OnLogoffResult(object sender, DialogEventArgs e)
		{
			var lp = Facade.RetrieveProxy<LocationProxy>();
			var invP = Facade.RetrieveProxy<InventoryProxy>();
			// The state is read again here, so commit depends on the state at the moment the user
			// answers.
			if (e.Result == DialogResult.OK)
			{
				//Commit
				lp.SetLocation(null, invP.InventoryHeader.InventoryState == ST_CLOSED_UNCOMMITTED);
				lp.CanExitLocation = true;
			}
			else if (e.Result == DialogResult.Cancel)
			{
				//Cancel
				lp.CanExitLocation = false;
			}
			else
			{
				//Handle Exit No Commit
				lp.SetLocation(null, false);
				lp.CanExitLocation = true;
			}
			// Signalled for every outcome, including Cancel, so a waiting caller always resumes.
			lp.WaitForLocation.Set();
		}
	}
}
