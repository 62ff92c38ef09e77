/*
 * Lets the user enter a permit number for a no-stall vehicle. Execute opens a key-input screen
 * prefilled with the current SecondaryTag, limited to 20 alphanumeric characters, with the package
 * passed as State. OnPermitEntered stores the permit, recalculates EndTime, saves and, if the
 * parking is already expired, asks whether to issue a notice. CheckPermit verifies a permit
 * through the lazily created PermitProxy.
 */
using System;
using System.Windows.Forms;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls.Interfaces;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Controller
{
	class NSPermitInventoryItemCommand : SimpleCommand
	{
		private PermitProxy _permitProxy;

		public override void Execute(INotification notification)
		{
			base.Execute(notification);
			var inventoryPackage = notification.Body as InventoryPackage;
			// A body that is not an InventoryPackage shows no input screen.
			if (inventoryPackage == null) { return; }

			// Ask for Permit Number
			var p = new ShellShowKeyInputNotification
				        {
					        SubmitDelegate = OnPermitEntered,
					        State = inventoryPackage,
					        ScreenTitle = "Enter permit",
					        InputType = InputType.Alphanumeric,
					        Target =  new DefaultInput(inventoryPackage.Inventory.SecondaryTag),
							MaxLength = 20,
				        };
			SendNotification(p);
		}

		/// <summary>
		/// Called by the key-input screen with the entered text and the State package from Execute.
		/// </summary>
		private void OnPermitEntered(string permit, object invPackage)
		{
			var invP = Facade.RetrieveProxy<InventoryProxy>();
			var inventoryPackage = invPackage as InventoryPackage;
			if (inventoryPackage == null) { return; }

			inventoryPackage.Inventory.SecondaryTag = permit;
			// EndTime is recalculated before the expiry check, so the new permit decides whether a
			// notice is offered.
			invP.CalculateEndTime(inventoryPackage);
			inventoryPackage.Dirty = true;
			invP.Save(inventoryPackage);
			if (inventoryPackage.Inventory.EndTime <= DateTime.Now)
			{
				AskForNotice(inventoryPackage);
			}
			// The reload is sent right after the dialog notification, without waiting for the
			// user's answer.
			SendNotification(new InventoryReloadNotification(false));
		}

		protected void AskForNotice(InventoryPackage iRec)
		{
			var dialog = new MessageDialog
			{
				Message = "Expired Parking. Issue Notice?",
				OkText = "Yes",
				CancelText = "No",
				Payload = iRec
			};
			dialog.Result += IssueNoticeResult;
			SendNotification(new ShellModalDialogNotification(dialog));
		}

		/// <summary>
		/// Only Yes sends INVENTORY_NOTICE_CLICKED; unlike the check command, nothing advances
		/// here.
		/// </summary>
		private void IssueNoticeResult(object sender, DialogEventArgs e)
		{
			if (e.Result == DialogResult.OK)
			{
				SendNotification(CommonNotifications.INVENTORY_NOTICE_CLICKED, e.Payload);
			}
		}

		/// <summary>
		/// Created and registered with the facade on first use, then reused by this command
		/// instance.
		/// </summary>
		private PermitProxy PermitProxy
		{
			get
			{
				if (_permitProxy == null)
				{
					_permitProxy = new PermitProxy();
					Facade.RegisterProxy(_permitProxy);
				}
				return _permitProxy;
			}
		}

		/// <summary>
		/// Runs only when secondaryTag is non-null and the current location enables permit checks.
		/// A loading indicator is shown around the check. A null result shows a no-network dialog.
		/// An invalid result with an ActionID shows that action's description; if the action is not
		/// found, or the result is valid, nothing is shown.
		/// </summary>
		protected void CheckPermit(string primaryTag, string secondaryTag)
		{
			if (secondaryTag != null && Location.Current.CheckPermit)
			{
				SendNotification(new ShellLoadingNotification("Checking permit ..."));
				var permissionResult = PermitProxy.CheckPermit(Location.Current.LocationID, secondaryTag, primaryTag);
				SendNotification(new ShellLoadingNotification(false));
				if (permissionResult == null)
				{
					var dialog = new MessageDialog
					{
						Message = "Could not verify permit. No network access.",
						CancelText = null
					};
					SendNotification(new ShellModalDialogNotification(dialog));
					return;
				}
				if (permissionResult.ActionID != null && !permissionResult.IsValid)
				{
					// get action text
					var actionProxy = Facade.RetrieveProxy<ActionsProxy>();
					var action = actionProxy.GetActionById(permissionResult.ActionID);
					if (action != null)
					{
						var dialog = new MessageDialog
						{
							Message = action.Description,
							OkText = null,
							CancelText = "Close"
						};
						SendNotification(new ShellModalDialogNotification(dialog));
					}
				}
			}
		}
	}
}
