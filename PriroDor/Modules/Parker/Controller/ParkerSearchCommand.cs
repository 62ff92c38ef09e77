using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.MVC.Interfaces;
using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model;
using Cybelor.PriroDor.Mobile.Modules.Parker.Model.Proxy;
using Cybelor.PriroDor.Mobile.Modules.Parker.View.VehicleSearch;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Controller
{
    public class ParkerSearchCommand : SimpleCommand
    {
        private ParkerVO[] _result;
        private Dictionary<string, object> _searchPack;
        public override void Execute(INotification notification)
        {
            _searchPack = notification.Body as Dictionary<string, object>;

            if (_searchPack != null)
            {
                var state = new object[2];

                if (_searchPack.ContainsKey("NotifyNoMatch") && !string.IsNullOrEmpty(_searchPack["NotifyNoMatch"] as string))
                {
                    state[0] = (_searchPack["NotifyNoMatch"] as string);
                }
                if (_searchPack.ContainsKey("State") && _searchPack["State"] != null && _searchPack["State"] is InventoryState)
                {
                    var invState = _searchPack["State"] as InventoryState;
                    if (invState != null)
                    {
                        state[1] = invState;
                        // if we have plate go right ahead with matching..
                        if (invState.Plate != null)
                        {
                            OnSearchValidation(state, new ValidateEventArgs(invState.Plate));
                            OnSearchSuccess(invState.Plate, state);

                            return;

                        }
                        ShowInputScreen(state);

                    }
                }
                else
                    ShowInputScreen(state);
            }
            else
                ShowInputScreen(null);
        }

        private void ShowInputScreen(object[] state)
        {

            var screenTitle = "Vehicle Search";
            if (state != null && state[0] != null && state[0].ToString().Equals(CommonNotifications.ISSUE_NOTICE))
            {
                screenTitle = "Plate for Notice";
            }

            var getInput = new ShellShowKeyInputNotification
            {
                InputType = InputType.Alphanumeric,
                SubmitDelegate = OnSearchSuccess,
                ValidationDelegate = OnSearchValidation,
                State = state != null ? state : new object[2],
                ValidationRegex = new Regex(@"^[A-Z0-9]{1,12}$"),
                ScreenTitle = screenTitle
            };
            this.SendNotification(getInput);
        }

        private void OnSearchValidation(object state, ValidateEventArgs args)
        {
            SendNotification(new ShellLoadingNotification("Plate lookup ..."));
            var proxy = Facade.RetrieveProxy<ParkerProxy>();

            _result = proxy.SearchParkers(args.Value.ToString());

            SendNotification(new ShellLoadingNotification(false));

            var displayInNotice = ((object[])state)[0] != null;
            if (_result.Length > 0)
            {
                args.IsValid = true;
            }
            else if (displayInNotice)
            {
                args.IsValid = true;
            }
            else
            {
                args.IsValid = false;
                args.Message = @"No match was found";
            }
        }

        //If a valid online payment is found, the enforcer/patroller is informed and true is returned
        private bool OtherPaymentsExist(string plate, string noteName)
        {
            PlateCheckResponse response;
            var status = PlateCheckData.VerifyOnlinePaymentsStatus(out response);

            if (status != PlateCheckStatuses.NotFound && status != PlateCheckStatuses.Found)
            {
                // just send payment alert and continue if this is anything but the issue notice case.
                if (noteName != Common.CommonNotifications.ISSUE_NOTICE)
                {
                    var dialog = new MessageDialog
                    {
                        Message = string.Format("Unable to check online payments for plate '{0}'.", plate),
                        OkText = "Ok",
                        CancelText = null
                    };
                    this.SendNotification(new ShellModalDialogNotification(dialog));
                }
                return false;
            }
            if (status == PlateCheckStatuses.NotFound)
            {
                return false;
            }
            // check if an online payment is valid
            if (response != null)
            {
                var dialog = new MessageDialog
                {
                    OkText = "Ok",
                    CancelText = null,
                    Message = string.Format("Plate '{0}' has a valid online payment{1}.", plate, response.Location != null ? " at lot '" + response.Location + "'" : "")
                };
                this.SendNotification(new ShellModalDialogNotification(dialog));
                return true;
            }
            return false;
        }

        private void OnSearchSuccess(string searchString, object state)
        {
            //state[0] - contextCode
            //state[1] - InventoryState
            var noteName = ((object[])state)[0] as string;
            if (_result == null || _result.Length == 0)
            {
                // if the OtherPaymentsExist call returns true, that means we've already sent up a message to the patroller,
                // and so we don't need to send up another one and should just return.
                if (noteName != Common.CommonNotifications.ISSUE_NOTICE && OtherPaymentsExist(searchString, noteName))
                {
                    return;
                }

                if (noteName != null)
                {
                    var inventoryState = ((object[])state)[1] as InventoryState;
                    if (inventoryState != null)
                    {
                        inventoryState.Plate = searchString;
                        if (noteName.Equals(Common.CommonNotifications.ISSUE_NOTICE))
                        {
                            this.SendNotification(new ScofflawSearchNotification(inventoryState));

                        }
                        else
                        {
                            SendNotification(noteName, inventoryState);

                        }
                        return;
                    }
                    var invState = new InventoryState { Plate = searchString };
                    if (noteName.Equals(Common.CommonNotifications.ISSUE_NOTICE))
                    {
                        this.SendNotification(new ScofflawSearchNotification(invState));

                    }
                    else
                    {
                        SendNotification(noteName, invState);

                    }
                    return;
                }
                return;
            }
            else if (_result.Count() == 1)
            {
                this.SendNotification(new DisplaySelectedParkerNotification(_result.First()));
                return;
            }
            DisplayParkersList(_result);
        }

        private void DisplayParkersList(IEnumerable<ParkerVO> parkers)
        {
            SendNotification(new ShellShowSelectListNotification()
                                 {
                                     DataSource = parkers,
                                     SubmitNotificationName = DisplaySelectedParkerNotification.NAME,
                                     ScreenTitle = "Vehicles"                             
                                 });
        }
    }

    public class ParkerSearchNotification : Notification
    {
        public static readonly string NAME = CommonNotifications.PARKER_SEARCHPARKER;
        public ParkerSearchNotification(object body)
            : base(NAME, body)
        {
        }
    }
}
