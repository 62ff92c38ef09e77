/*
 * Mediator that runs the Android shell by keeping a navigation stack of form mediators and routing
 * shell notifications to handlers. _navIndex points at the current entry, and _currentActivity is
 * read from that entry. Dialogs, progress, titles and menus all target _currentActivity.
 * Navigating forward pushes a mediator and starts its activity. Navigating back or removing
 * finishes the form's activity, pops the entry and unregisters the mediator when nothing else
 * needs it. The open message or key-input dialog is remembered so that OnResume can show it again,
 * and any dialog result clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Android.App;
using Android.Content;
using Android.OS;
using Cybelor.EvraRen.AndroidUI;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Controller;
using static Cybelor.PriroDor.Mobile.Common.Model.Proxy.GpsProxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Shell.View.KeyInput;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Cybelor.PriroDor.Mobile.Shell.View
{
    internal class ShellApplicationMediator : Mediator
    {
		/// <summary>
		/// Forms in the order they were shown. The same mediator can appear more than once.
		/// Forward, back and remove lock on this list while they change it.
		/// </summary>
		private readonly List<MicroFormMediator> _navStack;
		// Value between -1..(_navStack.Count-1)
		private int _navIndex = -1; 
		/// <summary>
		/// Last full configuration pulled from the current form. Partial reconfigurations edit this
		/// object in place.
		/// </summary>
		private ShellConfiguration _shellConfig;
        /// <summary>
        /// Message dialog still awaiting a result; OnResume shows it again after the activity
        /// resumes.
        /// </summary>
        private MessageDialog _currentDialog;
        /// <summary>
        /// Key-input dialog still awaiting a result; OnResume shows it again.
        /// </summary>
        private DialogFragment _currentInputDialog;
        private ProgressDialog _progressDialog;

		/// <summary>
		/// Initializes a new instance of the <see cref="ShellApplicationMediator"/> class.
		/// </summary>
		/// <param name="viewComponent">The <see cref="IDisposable"/> view component containing this mediator.</param>
		public ShellApplicationMediator(IDisposable viewComponent) : base(viewComponent)
		{
			// AppForm casts ViewComponent to Shell, so the view component passed in must be a
			// Shell or this line throws.
			_navStack = new List<MicroFormMediator>();
            AppForm.Closed += AppFormClosed;
		}

		/// <summary>
		/// Gets the app view window as a Shell object.
		/// </summary>
		public Shell AppForm
		{
			get { return (Shell)ViewComponent; }
		}

        /// <summary>
        /// Maps each notification name to the handler that reacts to it.
        /// </summary>
        protected override void RegisterForNotifications()
		{
			base.RegisterForNotifications();
			Handlers.Add("Shell/Reconfigure", OnConfigureShell);
			Handlers.Add("Shell/Navigate_Remove", OnNavigateRemove);
			Handlers.Add("Shell/Navigate_Forward", OnNavigateForward);
			Handlers.Add("Shell/Navigate_Back", OnNavigateBack);
			Handlers.Add("Shell/Application_Close", OnAppClose);
            Handlers.Add("Shell/Modal_Dialog", OnModalDialog);
			Handlers.Add("Shell/Wait", OnLoading);
			Handlers.Add(CommonNotifications.ENABLE_SWITCHBOARD, OnEnableSwitchboard);
			Handlers.Add("Shell/Exception_Occured", OnException);
			Handlers.Add(CommonNotifications.APP_EXIT, Shutdown);

			// Proxy Notifications
			Handlers.Add("Proxy/Network/Http_Access_Status", OnHttpStatus);
			Handlers.Add(GpsPositionChangedNotification.NAME, OnGpsPostitionChanged);

			// Both key-input notifications share one handler, which tells them apart by type.
			Handlers.Add("Shell/Show_Multiline_Key_Input", OnShowKeyInputDialog);
			Handlers.Add("Shell/Show_Key_Input", OnShowKeyInputDialog);
        }

        /// <summary>
        /// Finishes every form's activity, from the top of the stack down to the first.
        /// </summary>
        private void Shutdown(INotification notification)
        {
            for (int index = _navStack.Count - 1; index >= 0; index--)
            {
                _navStack[index].ViewComponent.Finish();
            }
        }

        /// <summary>
        /// A ShellShowKeyInputNotification opens a single-line dialog. Any other notification is
        /// cast to the multiline type, and the cast throws if it is neither.
        /// </summary>
        private void OnShowKeyInputDialog(INotification notification)
        {
            if (notification is ShellShowKeyInputNotification)
            {
                var note = (ShellShowKeyInputNotification) notification;

                InvokeUIThread(() =>
                        {
                            var dlg = new KeyInputDialog(note);
                            // Stored so OnResume can show the dialog again; OnCurrentDialogResult
                            // clears it.
                            _currentInputDialog = dlg;

                            dlg.Close += OnCurrentDialogResult;

                            dlg.Show(_currentActivity.FragmentManager, "KeyInput");
                        });
            }
            else
            {
                var note = (ShellShowMultilineKeyInputNotification)notification;

                InvokeUIThread(() =>
                        {
                            var dlg = new MultilineKeyInputDialog(note);
                            _currentInputDialog = dlg;

                            // MaxChars and Text are static on MultilineKeyInputDialog, so they are
                            // set on the type before the instance is shown.
                            MultilineKeyInputDialog.MaxChars = note.MaxChars;

                            if (note.Target != null)
                                MultilineKeyInputDialog.Text = note.Target.Text;

                            dlg.Close += OnCurrentDialogResult;

                            dlg.Show(_currentActivity.FragmentManager, "KeyInput");
                        });

            }
        }

        /// <summary>
        /// Enables the view at _navIndex again.
        /// </summary>
        private void OnEnableSwitchboard(INotification notification)
        {
            if (_navStack[_navIndex] != null)
            {
                _navStack[_navIndex].ViewComponent.Enabled = true;
            }
        }

        // Show the previous form and remove the current form
        private void OnNavigateBack(INotification notification)
        {
            try
            {
                lock (_navStack)
                {
                    // Example: stack [A, B] with _navIndex 1 finishes B, sets _navIndex to 0 and
                    // leaves [A].
                    int prevIndex = _navIndex;
                    MicroFormMediator prevForm = _navStack[_navIndex]; 

                    // Finish old form
                    if (prevForm.ViewComponent != null)
                        prevForm.ViewComponent.Finish();

                    _navIndex--;

                    // Remove from Nav stack
                    _navStack.RemoveAt(prevIndex);

                    // Unregister mediator if not already in the nav stack
                    if (_navStack.IndexOf(prevForm) < 0 && !prevForm.KeepRegistered)
                    {
                        SendNotification(new RemoveMediatorNotification(prevForm));
                    }
                }
            }
            catch(Exception ex)
            {
                // Logs the exception and the triggering notification, then rethrows. The
                // notification is null when this is called from OnNavigateRemove.
                DebugLog.WriteException(ex); 
                DebugLog.WriteInfo("Note: {0}", notification);
                throw;
            }
        }

        // Show New Form and push the current form down one level.
		private void OnNavigateForward(INotification notification)
		{
		    var note = (ShellNavigateForwardNotification)notification;
            lock (_navStack)
            {
                var mediator = note.MediatorToShow;
                // Showing the mediator that is already current does nothing, so no duplicate entry
                // or activity is made.
                if (_navStack.Count > 0 && mediator == _navStack[_navIndex])
                    return;

                _navStack.Add(mediator);
                _navIndex++;
                
                // The new form calls back here once it is shown (to reconfigure the shell) and
                // when it resumes (to show pending dialogs again).
                mediator.Show = OnNavigateComplete;
                mediator.Resume = OnResume;

                Type viewType = mediator.ViewType;

                var intent = new Intent(Shell.Instance.ApplicationContext, viewType);
                // The new activity receives the mediator's name in this extra.
                intent.PutExtra("Mediator Name", mediator.MediatorName);

                Shell.Instance.StartActivity(intent);
            }
		}

        private void OnResume(object sender, EventArgs e)
        {
            if (_currentDialog != null)
            {
                ShowDialog(_currentDialog);
            }

            if (_currentInputDialog != null)
            {
                // Pauses 100 ms before showing the input dialog again on the current activity.
                Thread.Sleep(100);
                _currentInputDialog.Show(_currentActivity.FragmentManager, "KeyInput");
            }
        }

        // Remove any form from stack
		private void OnNavigateRemove(INotification notification)
		{
		    var note = (ShellNavigateRemoveNotification)notification;
		    
            lock (_navStack)
            {
                int currentIndex = _navIndex;
                // Example: stack [A, B, A, C] with _navIndex 3, removing A. A is not current, so
                // entries 2 and 0 go, _navIndex drops to 1 and [B, C] remains.
                bool wasCurrent = currentIndex >= 0 && _navStack[currentIndex] == note.MediatorToRemove;

                // Remove all occurances of mediator from stack, except the current view which navigate back removes.
                for (int index = _navStack.Count - 1; index >= 0; index--)
                {
                    // The current entry is kept here so that OnNavigateBack can finish and pop it,
                    // which also unregisters the mediator.
                    if (_navStack[index] == note.MediatorToRemove && !(wasCurrent && index == currentIndex))
                    {
                        _navStack.RemoveAt(index);
                        _navIndex--;
                    }
                }

                // If it was the current view, call navigate back to refresh
                if (wasCurrent)
                {
                    // Example: stack [A, B, A] removing A. The loop leaves [B, A] with _navIndex
                    // 1, then this call pops the current A.
                    OnNavigateBack(null);
                }
                else
                {
                    // Close activity
                    note.MediatorToRemove.ViewComponent.Finish();

                    // Unregister Mediator
                    if (!note.MediatorToRemove.KeepRegistered)
                    {
                        SendNotification(new RemoveMediatorNotification(note.MediatorToRemove));
                        note.MediatorToRemove.ViewComponent.Dispose();
                    }
                }
            }
		}

		/// <summary>
		/// Both indexes must point into the stack. The old form is disabled and the new one is told
		/// it is about to show.
		/// </summary>
		private void OnBeginNavigation(object sender, ChangedEventArgs<int> e)
		{
			if (_navStack.Count > e.NewValue)
			{
				// Disable old from
				_navStack[e.OldValue].ViewComponent.Enabled = false;

				// Call ShowBegin for new Form
				_navStack[e.NewValue].OnShowBegin();
			}
		}

		/// <summary>
		/// Callback for a finished show: the shell is reconfigured for the new form, then observers
		/// are told asynchronously which mediator is now current.
		/// </summary>
		private void OnNavigateComplete(object sender, EventArgs e)
		{
			// Reconfigure here ...
		    OnConfigureShell(new ShellReconfigureNotification());
			Facade.NotifyObserversAsync(new ShellNavigateCompleteNotification(_navStack[_navIndex]));
		}

		// Configure the footer and title bar for the current form.
		private void OnConfigureShell(INotification notification)
		{
		    Action invokeAction = null;
		    var confNotification = notification as ShellReconfigureNotification;
			// Nothing is configured while the stack is empty.
			if (_navIndex < 0) return;

			// Pull full configuration from child, ignore any additional Changes and replace config.
			if (confNotification == null || confNotification.Changes == null || confNotification.Changes.Length == 0)
			{
				// The current form supplies the whole configuration. The title, the stored config
				// and the back-button handler are then applied on the UI thread. The action does
				// nothing if the config or the activity is null.
				_shellConfig = _navStack[_navIndex].ConfigureShell();
                if (invokeAction == null)
                {
                    invokeAction = () =>
                        {
                            if (_shellConfig == null)
                                return;

                            if (_currentActivity == null)
                                return;

                            _currentActivity.Title = _shellConfig.ScreenTitle;
                            _currentActivity.ShellConfig = _shellConfig;
                            _currentActivity.BackButtonPress = _shellConfig.BackButtonAction;
                        };
                }
                InvokeUIThread(invokeAction);
				return;
			}

			// Partial updates need a _shellConfig from an earlier full pull. Only ScreenTitle and
			// TitleButtonLabel are acted on; other options are ignored.
			foreach (var newConfig in confNotification.Changes)
			{
				switch(newConfig.Option)
				{
					case ShellOption.ScreenTitle:
						_shellConfig.ScreenTitle = newConfig.Value as string;
						_currentActivity.Title = _shellConfig.ScreenTitle;
						break;

					case ShellOption.TitleButtonLabel:
						_shellConfig.TitleButtonLabel = newConfig.Value as string;
							// Both options write to the activity's Title, so the later one in
							// Changes wins.
							_currentActivity.Title = _shellConfig.TitleButtonLabel;
						break;
				}
			}
		}

        private void OnModalDialog(INotification notification)
        {
            // The notification body must be a MessageDialog, or the cast throws.
            var dialog = (MessageDialog) notification.Body;

            _currentDialog = dialog;

            _currentDialog.Result += OnCurrentDialogResult;

            ShowDialog(dialog);

        }

        /// <summary>
        /// Any result clears both pending dialogs, so OnResume no longer shows either.
        /// </summary>
        private void OnCurrentDialogResult(object sender, EventArgs e)
        {
            _currentDialog = null;
            _currentInputDialog = null;
        }

        private void ShowDialog(MessageDialog dialog)
        {
            // With an empty stack the dialog goes to the Shell form itself.
            Activity current = _navIndex < 0 ? AppForm : _currentActivity;
            current.RunOnUiThread(() =>
                {
                    try
                    {
                        // If the dialog goes to the second level, its already on screen.
                        if (!current.IsFinishing)
                        {
                            dialog.ShowModal(current.FragmentManager);
                        }
                        else
                        {
                            // A finishing activity hands the dialog to the form one level down,
                            // which requires _navIndex to be at least 1.
                            dialog.ShowModal(_navStack[_navIndex - 1].ViewComponent.FragmentManager);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors while showing the dialog are logged, not rethrown.
                        DebugLog.WriteException(ex);
                    }
                });
        }

    	private void ResultHandler(MessageDialog dialog, DialogResult result)
		{
			// Raises the dialog's Result event on a thread-pool thread, carrying the chosen
			// DialogResult.
			ThreadPool.QueueUserWorkItem((param) =>
				{
					if (dialog.Result != null)
					{
						dialog.Result(this, new DialogEventArgs { Result = result });
					}
				});
		}	

		private void OnException(INotification notification)
		{
			if (notification.Body is Exception)
                DebugLog.WriteException((Exception)notification.Body);
			else
				DebugLog.WriteLine(DebugLevel.Info, "OnException() Called without Exception body");

			// An IOException body gets the low-storage message. A null CancelText leaves a single
			// choice, and any result shuts the application down.
			var dialog = new MessageDialog
				{
				    Message = (notification.Body is System.IO.IOException) ? "Low storage space. The application will now close." : "An unexpected error has occurred. The application will now close",
					CancelText = null,
				};
			dialog.Result += (s, args) => ApplicationFacade.GetInstance().Shutdown();
			ShowDialog(dialog);
		}

		private void OnLoading(INotification notification)
		{
            var loading = (ShellLoadingNotification) notification;
			try
			{
				if (loading.Show)
				{
                    Action toInvoke = null;
					string label = loading.Label;

					// If a progress dialog is already showing, its message is updated in place and
					// no second dialog is created.
					if (_progressDialog != null && _progressDialog.IsShowing)
					{
						_progressDialog.SetMessage(loading.Label);	
					}
					else
                    {
                        if (toInvoke == null)
                        {
                            toInvoke = () =>
                                           {
                                               try
                                               {
                                                   // Failures while creating the dialog are swallowed;
                                                   // the outer catch only logs errors raised outside
                                                   // this UI-thread action.
                                                   _progressDialog = ProgressDialog.Show(_currentActivity, "Please Wait", label, true);
                                               }
                                               catch (Exception)
                                               {
                                                   // Pass. 
                                               }
                                           };
                        }
					    _currentActivity.RunOnUiThread(toInvoke);
                    }
				}
				else
				{
					try
					{
						_progressDialog.Dismiss();
						_progressDialog = null;
					}
                    catch (Exception)
					{
						// The field is cleared even when Dismiss throws, so the next Show creates
						// a fresh dialog.
						_progressDialog = null;
					}
				}
			}
            catch (Exception ex)
			{
                DebugLog.WriteException(ex);
			}
		}

        #region OLD PROPERTIES

        private MicroFormView _currentActivity
        {
            // Needs _navIndex of 0 or more; with -1 the List indexer throws.
            get { return _navStack[_navIndex].ViewComponent; }
        }
        
        #endregion

		private void OnHttpStatus(INotification notification)
		{
			var noteHttp = notification as Cybelor.PriroDor.Mobile.Common.Model.Proxy.NetworkProxy.HttpAccessStatusNotification;

			// Notifications of any other type are ignored.
			if(noteHttp == null)
			{
				return;
			}

			if (_navIndex >= 0 && _currentActivity != null)
			{
			    InvokeUIThread(() =>
			                 {
                                 try
                                 {
			                         // Makes Android rebuild the options menu, so it reflects the
			                         // new HTTP status.
			                         _currentActivity.InvalidateOptionsMenu();
                                 }
                                 catch (Exception ex)
                                 {
                                     DebugLog.WriteException(ex);
                                 }
			                         
			                 });
			}
		}

        /// <summary>
        /// Closing the Shell form shows a "Shutting Down..." progress dialog, then shuts down the
        /// application facade.
        /// </summary>
        private void AppFormClosed(object sender, EventArgs e)
        {
            OnLoading(new ShellLoadingNotification(true, "Shutting Down..."));
            ApplicationFacade.GetInstance().Shutdown();
        }

		private void OnAppClose(INotification notification)
		{
			OnLoading(new ShellLoadingNotification(true, "Shutting Down..."));
			ApplicationFacade.GetInstance().Shutdown();
		}

		private void Footer_LeftButton_Click(object sender, EventArgs e)
		{
			// Forwards the click only when the current configuration supplies a left footer
			// action.
			if (_shellConfig == null || _shellConfig.LeftBottomAction == null)
				return;

			_shellConfig.LeftBottomAction(sender, e);
		}

		private void FooterRightButtonClick(object sender, EventArgs e)
		{
		}

		private void ContextMenu_ItemClick(object sender, ListBoxItemEventArgs e)
		{
			// Clicks are ignored until a configuration with a context menu name exists. The
			// current form's context data is then sent along with the item's notification name.
			if (_shellConfig == null) return;

			string menuName = _shellConfig.MenuContextName;

			if (menuName == null)
				return;

			var context = _navStack[_navIndex].GetContextMenuData();

		    var item = (ContextMenuItem)e.Item;

			SendNotification(new ContextMenuItemNotification(item.NotificationName, menuName, context));
		}

		private void OnGpsPostitionChanged(INotification notification)
		{
            var note = notification as GpsPositionChangedNotification;
		}

        private void AppForm_KeyDown(object sender, Android.Views.View.KeyEventArgs e)
        {
            var key = e.KeyCode;


            // Marking the key as not handled lets Android go on with its default processing.
            e.Handled = false;
        }


        /// <summary>
        /// Runs the action inline on the main looper thread, otherwise posts it to Shell.Instance's
        /// UI thread. Throws if AppForm or the action is null.
        /// </summary>
        protected void InvokeUIThread(Action codeToRun)
        {
            if (AppForm == null)
            {
                throw new InvalidOperationException("Cannot Invoke UI Thread with null ViewComponent");
            }

            if (codeToRun == null)
            {
                throw new ArgumentNullException("codeToRun");
            }

            if (Looper.MyLooper() != Looper.MainLooper)
            {
                Shell.Instance.RunOnUiThread(codeToRun);
            }
            else
            {
                codeToRun();
            }
        }
    }
}
