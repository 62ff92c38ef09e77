/*
 * Tracks the progress of each module taking part in a data sync and drives the sync screen from
 * notifications. A start notice checks network access, then either alerts the user or begins a
 * sync round, optionally navigating to this view. Modules join by acknowledging, then send
 * progress, step counts and an end notice under their sender name. When every joined module has
 * reported a result, the in-progress flag clears so that a later start notice begins a new round.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using PriroDor.Common.View.Sync;
using PriroDor.Common.View.Sync.List;
using Skin = Cybelor.EvraRen.CustomUI.Controls.Skin;

namespace Cybelor.PriroDor.Mobile.Common.View.Sync
{
    public class SyncMediator : MicroFormMediator<SyncView>
	{
		public const string NAME = "Shell/SyncMediator";
		NetworkProxy _networkProxy;
		bool _isVisible;
		bool _syncInProgress;
		readonly ShellConfiguration _config;
		/// <summary>
		/// Keyed by the Sender carried in sync notifications; only acknowledgements add entries, so
		/// progress, step and end notices from a sender that never acknowledged are ignored.
		/// </summary>
		readonly Dictionary<string, ModuleProgress> _syncModules = new Dictionary<string, ModuleProgress>();
		public SyncMediator() : base(NAME)
		{
			// Built once and returned unchanged by every ConfigureShell call, so the shell's back
			// button always reaches OnBackButtonClick.
			_config = new ShellConfiguration();
			_config.BackButtonAction = OnBackButtonClick;
		}

		/// <summary>
		/// occurs when the user clicks on the "back" button
		/// </summary>
		void OnBackButtonClick(object sender, EventArgs e)
		{
			_isVisible = false;
			SendNotification(new ShellNavigateBackNotification());
		}

		public override void OnRegister()
		{
			// The start handler reads this proxy, so it relies on OnRegister having run first.
			_networkProxy = Facade.RetrieveProxy<NetworkProxy>();
			_networkProxy.CheckHttpAccessAsync();
		}

		public override void OnShowBegin()
		{
			base.OnShowBegin();
			_isVisible = true;
		}

		public override bool KeepRegistered
		{
			get { return true; }
		}

		public override ShellConfiguration ConfigureShell()
		{
			return _config;
		}
		#region sync methods

		void BroadcastSync()
		{
			// A start notice during a running round neither resets modules nor resends
			// SYNC_MODULES; it only refreshes each known module's progress.
			if (_syncInProgress)
			{
				foreach (var module in _syncModules)
				{
					UpdateProgress(module.Key);
				}
				return;
			}
			// Set before the reset and broadcast; only HandleSyncDataEnd clears it, once every
			// module has a result.
			_syncInProgress = true;
			ResetModules();

			SendNotification(CommonNotifications.Sync.SYNC_MODULES);
		}

		void ResetModules()
		{
			foreach (string name in _syncModules.Keys)
			{
				_syncModules[name].Reset();
				UpdateProgress(name);
			}
		}

		bool AllCompleted()
		{
			// A module counts as done once Success holds a value, true or false. All returns true
			// on an empty dictionary, but the only caller has already confirmed that the sender
			// exists.
			return _syncModules.All(module => module.Value.Success.HasValue);
		}

		void UpdateProgress(string name)
		{

		}
		#endregion

		#region INotifications

		protected override void RegisterForNotifications()
		{
			Handlers.Add(CommonNotifications.Sync.Start.NAME, HandleSyncDataStart);
			Handlers.Add("Common/Sync_Data_Acknowledge", HandleSyncDataAck);
			Handlers.Add("Common/Sync_Data_Progress", HandleSyncDataProgress);
			Handlers.Add("Common/Sync_Data_Set_Steps", HandleSyncDataSetSteps);
			Handlers.Add("Common/Sync_Data_End", HandleSyncDataEnd);
		}

		void HandleSyncDataStart(INotification notification)
		{
			CommonNotifications.Sync.Start note = (CommonNotifications.Sync.Start)notification;

			_networkProxy.CheckHttpAccessAsync();

			// With ShowProgress, being offline shows an alert, and being online starts the sync
			// and navigates to this view. Without it, an offline start is skipped silently.
			if (note.ShowProgress)
			{
				// check network connectivity and alert the user is there is none
				if (!_networkProxy.HasHttpAccess)
				{
					var dlg = new MessageDialog
									  {
										  Message = "No internet connection available.",
											   CancelText = "Cancel",
                                      OkText = null
									  };
					SendNotification(new ShellModalDialogNotification(dlg));



				}
				else
				{
					BroadcastSync();
					SendNotification(new ShellNavigateForwardNotification(this));
				}
			}

			else
			{
				if (!_networkProxy.HasHttpAccess)
				{
					return;
				}

				BroadcastSync();
			}
		}

		void HandleSyncDataAck(INotification note)
		{
		    var syncAck = (CommonNotifications.Sync.Acknowledge) note;

            // The first acknowledgement from a sender adds its entry; a repeat resets the existing
            // entry instead, since Dictionary.Add would throw on a duplicate key.
            if (!_syncModules.ContainsKey(syncAck.Sender))
            {
				_syncModules.Add(syncAck.Sender, new ModuleProgress());
            } else
            {
				//Reset the progress indicator
				_syncModules[syncAck.Sender].Reset();
				UpdateProgress(syncAck.Sender);
			}
		}

		void HandleSyncDataEnd(INotification note)
		{
			var syncEnd = (CommonNotifications.Sync.End) note;

			if (!_syncModules.ContainsKey(syncEnd.Sender))
				return;

			// Only the first end notice for a module is recorded; later ones are ignored until the
			// module is reset by a new round or acknowledgement.
			if (!_syncModules[syncEnd.Sender].Success.HasValue)
			{
				_syncModules[syncEnd.Sender].PercentCompleted = 1.0f;
				_syncModules[syncEnd.Sender].Success = syncEnd.Success;
			}

			// check if we completed all the syncs, so we can disable the back buttons, etc
			if (AllCompleted())
				_syncInProgress = false;
		}

		void HandleSyncDataProgress(INotification note)
		{
			var progress = (CommonNotifications.Sync.Progress) note;

			if (!_syncModules.ContainsKey(progress.Sender))
				return;

			//check what kind of progress this is
			if (progress.Increment != 0)
			{
				_syncModules[progress.Sender].UpdateProgress(progress.Increment);
				UpdateProgress(progress.Sender);
			}
			else
			{
				_syncModules[progress.Sender].UpdateProgress(progress.Percent);
				UpdateProgress(progress.Sender);
			}
		}

		public void HandleSyncDataSetSteps(INotification note)
		{
			var steps = (CommonNotifications.Sync.SetSteps)note;

			if (!_syncModules.ContainsKey(steps.Sender))
				return;

			// Step counts only apply to modules that have already acknowledged.
			_syncModules[steps.Sender].SetSteps(steps.Steps);
		}
		#endregion
	}
}
