using System;
using System.Collections.Generic;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View.Sync;

namespace Cybelor.PriroDor.Mobile.Common.View.Sync
{
    public class SyncMediator : MicroFormMediator<SyncView>
    {
        private readonly Dictionary<string, ModuleProgress> _syncModules = new Dictionary<string, ModuleProgress>();
        public const string NAME = "Shell/SyncMediator";
        #region Fields

        private NetworkProxy _networkProxy;
        private bool _isVisible;
        private bool _syncInProgress;
        private readonly ShellConfiguration _configuration;

        #endregion

        #region Constructors / Dispose

        public SyncMediator()
            : base(NAME)
        {
            _configuration = new ShellConfiguration
                                    {
                                        BackButtonAction = OnBackButtonClick
                                    };
        }


        #endregion

        #region Event Handlers
        private void OnBackButtonClick(object sender, EventArgs e)
        {
            _isVisible = false;
            SendNotification(new ShellNavigateBackNotification());
        }
        #endregion
        #region CREATE: Logic

        private void BroadcastSync()
        {
            if (_syncInProgress && _syncModules.Count > 0)
            {
                foreach (var module in _syncModules)
                {
                    UpdateProgress(module.Key);
                }
                return;
            }
            _syncInProgress = true;
            ResetModules();
            SendNotification(CommonNotifications.Sync.SYNC_MODULES);
        }
        private void ResetModules()
        {
            foreach (var module in _syncModules.Keys)
            {
                _syncModules[module].Reset();
                UpdateProgress(module);
            }
        }
        private bool AllCompleted()
        {
            foreach (var module in _syncModules)
            {
                if (!module.Value.Success.HasValue)
                {
                    return false;
                }
            }
            return true;
        }
        private void UpdateProgress(string name)
        {
            if (_isVisible)
            {
                ViewComponent.UpdateProgress(name, _syncModules[name]);
            }
        }
        #endregion

        #region IMediator Members

        public override void OnRegister()
        {
            _networkProxy = Facade.RetrieveProxy<NetworkProxy>();
            _networkProxy.CheckHttpAccessAsync();
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();
            _isVisible = true;
            foreach (var item in _syncModules)
            {
                ViewComponent.UpdateProgress(item.Key, item.Value);
            }
            BroadcastSync();
        }

        public override bool KeepRegistered
        {
            get { return true; }
        }

        public override ShellConfiguration ConfigureShell()
        {
            return _configuration;
        }

        #endregion

        protected override void RegisterForNotifications()
        {
            Handlers.Add(CommonNotifications.Sync.Start.NAME, HandleSyncDataStart);
            Handlers.Add("Common/Sync_Data_Acknowledge", HandleSyncDataAck);
            Handlers.Add("Common/Sync_Data_Progress", HandleSyncDataProgress);
            Handlers.Add("Common/Sync_Data_Set_Steps", HandleSyncDataSetSteps);
            Handlers.Add("Common/Sync_Data_End", HandleSyncDataEnd);
        }

        private void HandleSyncDataStart(INotification notification)
        {
            var note = ((CommonNotifications.Sync.Start)notification);
            _networkProxy.CheckHttpAccessAsync();
            if (note.ShowProgress)
            {
                if(!_networkProxy.HasHttpAccess)
                {
                    var modalDialog = new MessageDialog
                                          {
                                              Message = "No internet connection available.",
                                              CancelText = "Cancel",
                                              OkText = null
                                          };

                    SendNotification(new ShellModalDialogNotification(modalDialog));
                }
                else
                {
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
        private void HandleSyncDataAck(INotification note)
        {
            var acknowledge = (CommonNotifications.Sync.Acknowledge)note;
            if (ViewComponent != null)
            {
                if (!_syncModules.ContainsKey(acknowledge.Sender))
                {
                    _syncModules.Add(acknowledge.Sender, new ModuleProgress());
                    ViewComponent.AddProgress(acknowledge.Sender, acknowledge.Label);
                }
                else
                {
                    _syncModules[acknowledge.Sender].Reset();
                    UpdateProgress(acknowledge.Sender);
                }
            }
        }

        private void HandleSyncDataEnd(INotification note)
        {
            var synchEnd = (CommonNotifications.Sync.End)note;
            if(!_syncModules.ContainsKey(synchEnd.Sender))
            {
                return;
            }

            if(!_syncModules[synchEnd.Sender].Success.HasValue)
            {
                _syncModules[synchEnd.Sender].PercentCompleted = 1.0F;
                _syncModules[synchEnd.Sender].Success = synchEnd.Success;
            }

            if(_isVisible)
            {
                ViewComponent.UpdateProgress(synchEnd.Sender, _syncModules[synchEnd.Sender]);
            }

            if (AllCompleted())
            {
                _syncInProgress = false;
                if (_isVisible)
                {
                    ViewComponent.Invalidate();
                }
            }
        }

        private void HandleSyncDataProgress(INotification note)
        {
            var progress = (CommonNotifications.Sync.Progress)note;

            if(!_syncModules.ContainsKey(progress.Sender))
            {
                return;
            }

            if(progress.Increment!=0)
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
            var msg = ((CommonNotifications.Sync.SetSteps)note);
            if (!_syncModules.ContainsKey(msg.Sender))
            {
                return;
            }
            _syncModules[msg.Sender].SetSteps(msg.Steps);
        }
    }

    public class ModuleProgress
    {
        public float Slice { get; set; }
        public void SetSteps(int value)
        {
            if (value == 0)
            {
                Slice = 0;
                return;
            }
            Slice = (1.0f - PercentCompleted)/value;
        }
        public float PercentCompleted { get; set; }
        public bool? Success { get; set; }

        public void UpdateProgress(int increment)
        {
            PercentCompleted += (increment*Slice);
        }

        public void UpdateProgress(float percent)
        {
            PercentCompleted = percent;
        }

        public void Reset()
        {
            Slice = 0;
            PercentCompleted = 0;
            Success = null;
        }
    }
}
