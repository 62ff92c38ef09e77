/*
 * Runs a notice-entry screen. It keeps a list of notice items, fills them from an inventory XML
 * document, puts items built from a violation at the front of the list, and opens an input screen
 * for the item the user taps. Each submitted value is written back to that item. Taps set
 * _selectedItem, OpenInputScreen sends a shell notification that carries an edit callback, and
 * that callback writes into the same _selectedItem and refreshes the list on the UI thread. Camera
 * captures are counted only between OnShowComplete and OnSaveNotice, and OnRemove deletes the
 * captured files unless save was pressed. Setting XInventory rebuilds the list, so it must come
 * before AddViolation.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Notice.View
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Controller;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model;
    using Cybelor.EvraRen.CustomUI.Controls;
    using Cybelor.EvraRen.CustomUI.Events;
    using Cybelor.EvraRen.Diagnostics;
    using Cybelor.EvraRen.FluidUI.Classes;
    using Cybelor.EvraRen.FluidUI.Controls;
    using Cybelor.EvraRen.FluidUI.Controls.Interfaces;
    using Cybelor.EvraRen.MVC.Interfaces;
    using Cybelor.PriroDor.Mobile.Common.Model;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Common.View.Camera;
    using Cybelor.PriroDor.Mobile.Common.View.Input;
    using Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO;
    using Cybelor.EvraRen.MVC.Patterns;

    /// <summary>
    /// Connects the IssueNoticeView to shell notifications: it opens editors, dialogs and
    /// navigation, and sends the save notification.
    /// </summary>
    public class IssueNoticeMediator : MicroFormMediator<IssueNoticeView>
    {
        #region Fields

        /// <summary>
        /// The save pressed.
        /// </summary>
        private bool _savePressed;

        /// <summary>
        /// The notice items.
        /// </summary>
        private List<NoticeItem> _noticeItems = NoticeScreenData.GetNoticeItems();

        /// <summary>
        /// The selected item.
        /// </summary>
        private NoticeItem _selectedItem;

        /// <summary>
        /// The image v os.
        /// </summary>
        private readonly Dictionary<string, ImageMetadata> _imageVOPaths;

        /// <summary>
        /// The notice violation.
        /// </summary>
        private NoticeViolation _noticeViolation;

        /// <summary>
        /// The expect image.
        /// </summary>
        private bool _expectImage;

        /// <summary>
        /// The XML inv.
        /// </summary>
        private XmlDocument _xInv;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IssueNoticeMediator"/> class.
        /// </summary>
        public IssueNoticeMediator()
        {
            // Maps each captured image file path to its metadata. HandleCameraCapture fills it,
            // the save package receives this same instance, and OnRemove deletes its keys as files
            // when the screen closes without a save.
            _imageVOPaths = new Dictionary<string, ImageMetadata>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IssueNoticeMediator"/> class.
        /// </summary>
        /// <param name="viewComponent">
        /// The view component.
        /// </param>
        public IssueNoticeMediator(IssueNoticeView viewComponent)
            : base(viewComponent)
        {
            // The dictionary is readonly, so each constructor must create it.
            _imageVOPaths = new Dictionary<string, ImageMetadata>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets DataSource.
        /// </summary>
        public List<NoticeItem> DataSource
        {
            get
            {
                // Returns the live list, so callers see later inserts and value edits.
                return _noticeItems;
            }
        }

        /// <summary>
        /// Sets XInventory.
        /// </summary>
        public XmlDocument XInventory
        {
            private get
            {
                return _xInv;
            }

            set
            {
                // Stores the document first, because the getter used below reads _xInv.
                _xInv = value;
                // Replaces the whole list with a fresh one from NoticeScreenData. Earlier edits
                // and any items inserted by AddViolation are dropped, so AddViolation has to be
                // called after this setter.
                _noticeItems = NoticeScreenData.GetNoticeItems();
                // A null document leaves the fresh list with its default values.
                if (XInventory != null)
                {
                    foreach (NoticeItem noticeItem in _noticeItems)
                    {
                        if (!string.IsNullOrEmpty(noticeItem.InventoryXPath))
                        {
                            // Only the first matching node is used. For example, with an
                            // InventoryXPath of "/a/b" and a document containing <a><b>12</b></a>,
                            // the item's Value becomes "12".
                            XmlNode inode = XInventory.SelectSingleNode(noticeItem.InventoryXPath);
                            // A path that matches no node leaves the item's default Value
                            // unchanged.
                            if (inode != null)
                            {
                                noticeItem.Value = inode.InnerText;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets InventoryState.
        /// </summary>
        public InventoryState InventoryState { private get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The configure shell.
        /// </summary>
        /// <returns>
        /// The <see cref="ShellConfiguration"/>.
        /// </returns>
        public override ShellConfiguration ConfigureShell()
        {
            // Back asks for confirmation before leaving, and the bottom-left "Print" button
            // triggers OnSaveNotice. The title comes from the current location's name.
            return new ShellConfiguration
                {
                    ScreenTitle = Location.Current.Name, 
                    BackButtonLabel = "Back", 
                    BackButtonAction = OnBackButtonClick, 
                    NextButtonShape = ButtonShape.Minus, 
                    LeftBottomLabel = "Print", 
                    LeftBottomAction = OnSaveNotice, 
                    MenuContextName = "IssueNotice"
                };
        }

        /// <summary>
        /// The check violation exists.
        /// </summary>
        /// <param name="violation">
        /// The violation.
        /// </param>
        /// <returns>
        /// The check violation exists.
        /// </returns>
        public bool CheckViolationExists(NoticeViolation violation)
        {
            // A null violation falls through and returns false.
            if (violation != null)
            {
                NoticeItem item = _noticeItems.Find(
                    it =>
                    {
                        if (it.Value != null)
                        {
                            // Compares the string forms of both values, so an item whose Value is
                            // "42" matches a ViolationId of 42 whatever their types.
                            if (it.Value.ToString() == violation.ViolationId.ToString())
                            {
                                // A matching item counts only if it is flagged IsViolation. If it
                                // is not, Find moves on to the next item.
                                return it.IsViolation;
                            }
                        }

                        return false;
                    });
                if (item != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The add violation.
        /// </summary>
        /// <param name="violation">
        /// The violation.
        /// </param>
        public void AddViolation(NoticeViolation violation)
        {
            // A null violation is ignored and leaves the list and the stored violation unchanged.
            if (violation != null)
            {
                // Kept so OnSaveNotice can send it as ViolationInfo.
                _noticeViolation = violation;
                // A violation without a scheme ID filters with Guid.Empty.
                NoticeScreenData.FilterPredefinedComments(violation.ViolationSchemeID ?? Guid.Empty);
                // The violation's items go in at index 0 so they are listed before the standard
                // items. Calling this twice inserts them twice; CheckViolationExists can detect an
                // existing match first.
                _noticeItems.InsertRange(0, violation.ToNoticeItems());
                // Before the view exists, OnViewCreated binds the list instead.
                if (ViewComponent != null)
                {
                    ViewComponent.DataSource = _noticeItems;
                }
            }
        }

        /// <summary>
        /// The on open edit field.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="args">
        /// The args.
        /// </param>
        private void OnOpenEditField(object sender, EventArgs args)
        {
            // Clears any error left on the view from an earlier action before a new edit starts.
            ViewComponent.HideError();
            // The args must be ListBoxItemEventArgs, or the cast throws. An item that is not a
            // NoticeItem leaves _selectedItem null, and OpenInputScreen then does nothing.
            _selectedItem = ((ListBoxItemEventArgs)args).Item as NoticeItem;
            OpenInputScreen();
        }

        /// <summary>
        /// The on view created.
        /// </summary>
        public override void OnViewCreated()
        {
            base.OnViewCreated();
            // Binds the same list instance, so edits made through _selectedItem show up after
            // RefreshList.
            ViewComponent.DataSource = _noticeItems;
            // Subscribed once per view creation. Every tap on a row goes through OnOpenEditField.
            ViewComponent.OpenEditField += OnOpenEditField;
        }

        /// <summary>
        /// The on show complete.
        /// </summary>
        public override void OnShowComplete()
        {
            base.OnShowComplete();
            // Camera captures are accepted only from this point on. Any that arrive earlier are
            // dropped by HandleCameraCapture.
            _expectImage = true;
            ViewComponent.CheckHeight();
        }

        /// <summary>
        /// The on remove.
        /// </summary>
        public override void OnRemove()
        {
            base.OnRemove();
            ViewComponent.HideError();

            // After a save, the image files belong to the save package and are kept.
            if (_savePressed)
            {
                return;
            }

            // Without a save, each captured file that still exists on disk is deleted.
            foreach (KeyValuePair<string, ImageMetadata> image in _imageVOPaths)
            {
                if (System.IO.File.Exists(image.Key))
                {
                    System.IO.File.Delete(image.Key);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The register for notifications.
        /// </summary>
        protected override void RegisterForNotifications()
        {
            base.RegisterForNotifications();

            // Registers the handler under its notification name, so camera results reach
            // HandleCameraCapture.
            Handlers.Add("Camera_Capture_Completed", HandleCameraCapture);
        }

        /// <summary>
        /// The on back result.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnBackResult(object sender, DialogEventArgs e)
        {
            // Only OK navigates back. Any other result leaves the notice screen open with its data
            // intact.
            if (e.Result == System.Windows.Forms.DialogResult.OK)
            {
                SendNotification(new ShellNavigateBackNotification());
            }
        }

        /// <summary>
        /// The handle camera capture.
        /// </summary>
        /// <param name="notification">
        /// The notification.
        /// </param>
        private void HandleCameraCapture(INotification notification)
        {
            // Ignores captures before the screen has shown and after save was pressed.
            if (!_expectImage)
            {
                return;
            }

            var noticeNotice = (CameraCaptureCompletedNotification)notification;
            if (noticeNotice.Success)
            {
                // Assumes the list holds an item keyed "Pictures Taken" whose Value is a boxed
                // int. For example, a Value of 2 becomes 3 after one successful capture.
                NoticeItem picturesTakenNoticeItem = _noticeItems.Find(ni => ni.Key == "Pictures Taken");
                picturesTakenNoticeItem.Value = ((int)picturesTakenNoticeItem.Value) + 1;

                // The list refresh goes through InvokeUIThread so the view is updated on its UI
                // thread.
                InvokeUIThread(() => ViewComponent.RefreshList());

                // Each image path must be new, because Dictionary.Add throws on a repeated key.
                _imageVOPaths.Add(noticeNotice.ImagePath, noticeNotice.Metadata);
            }
            else
            {
                var dialog = new MessageDialog { Message = "The image could not be saved. Try using lower resolution.", CancelText = null };

                // A failed capture leaves the counter and the image dictionary unchanged.
                SendNotification(new ShellModalDialogNotification(dialog));
            }
        }

        /// <summary>
        /// The on save notice.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="arg">
        /// The arg.
        /// </param>
        private void OnSaveNotice(object sender, EventArgs arg)
        {
            // Both flags are set before the required-field check, whatever its result. After this,
            // camera results are ignored and OnRemove keeps the image files.
            _expectImage = false;
            _savePressed = true;
            bool check = ViewComponent.CheckRequired();
            // Nothing is sent while a required field is missing; the view's check handles that
            // case.
            if (check)
            {
                // The package holds the live item list and the same image dictionary instance,
                // along with the violation, inventory and state.
                SendNotification(
                    "NoticeModule/Save_Notice",
                    new SaveNoticePackage
                        {
                            NoticeItems = _noticeItems, ViolationInfo = _noticeViolation, XInventory = XInventory, NoticeImagePaths = _imageVOPaths, InventoryState = InventoryState
                        });
            }
        }

        /// <summary>
        /// The on back button click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnBackButtonClick(object sender, EventArgs e)
        {
            var modal = new MessageDialog { Message = "Do you want to abort this notice?" };
            // The answer arrives later through OnBackResult.
            modal.Result += OnBackResult;

            SendNotification(new ShellModalDialogNotification(modal));
        }

        /// <summary>
        /// The on predefined edit.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        private void OnPredefinedEdit(object value, object state)
        {
            // A display item stores its underlying Value. Anything else is stored as its ToString
            // text.
            if (value is IDisplayItem)
            {
                _selectedItem.Value = ((IDisplayItem)value).Value;
            }
            else
            {
                _selectedItem.Value = value.ToString();
            }

            // List updates are wrapped in InvokeUIThread, like the other edit callbacks.
            InvokeUIThread(() => ViewComponent.RefreshList());
        }

        /// <summary>
        /// The on selection edit edit.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        private void OnSelectionEditEdit(object value, object state)
        {
            // A TypeListEntry also sets DisplayValue to its text. Value then holds the entry
            // object itself.
            if (value is TypeListEntry)
            {
                _selectedItem.DisplayValue = value.ToString();
            }

            // For other entry types, only Value changes and DisplayValue keeps its previous
            // content.
            _selectedItem.Value = value;

            InvokeUIThread(() => ViewComponent.RefreshList());
        }

        /// <summary>
        /// The on alpha numeric edit.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="state">
        /// The state.
        /// </param>
        private void OnAlphaNumericEdit(string value, object state)
        {
            // Shared by the Alpha, Numeric, Predefined free-text and MultiLineText editors, so
            // every keyed-in value is stored as a string.
            _selectedItem.Value = value;
            InvokeUIThread(() => ViewComponent.RefreshList());
        }

        /// <summary>
        /// The on numeric validation.
        /// </summary>
        /// <param name="arg1">
        /// The arg 1.
        /// </param>
        /// <param name="arg2">
        /// The arg 2.
        /// </param>
        private void OnNumericValidation(object arg1, ValidateEventArgs arg2)
        {
            // A null args or value skips both bound checks and leaves the result as the input
            // screen set it.
            if (arg2 != null && arg2.Value != null)
            {
                if (_selectedItem.GreaterThan != null)
                {
                    try
                    {
                        decimal val = Convert.ToDecimal(arg2.Value);
                        decimal required = Convert.ToDecimal(_selectedItem.GreaterThan);
                        // The lower bound is inclusive. With GreaterThan 5, an input of "4" is
                        // rejected with "… must be greater than 5", while "5" passes.
                        if (val < required)
                        {
                            arg2.IsValid = false;
                            arg2.Message = _selectedItem.Key + " must be greater than " + _selectedItem.GreaterThan;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A value or bound that cannot convert to decimal is logged, and IsValid
                        // is left unchanged.
                        DebugLog.WriteLine(DebugLevel.Error, "Notice numeric validation exception.");
                        DebugLog.WriteException(ex);
                    }
                }

                // The upper check runs independently of the lower one. When both fail, the message
                // from this check replaces the earlier one.
                if (_selectedItem.LessThan != null)
                {
                    try
                    {
                        decimal val = Convert.ToDecimal(arg2.Value);
                        decimal required = Convert.ToDecimal(_selectedItem.LessThan);
                        // The upper bound is also inclusive. With LessThan 10, an input of "10"
                        // passes and "11" is rejected.
                        if (val > required)
                        {
                            arg2.IsValid = false;
                            arg2.Message = _selectedItem.Key + " must be less than " + _selectedItem.LessThan;
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.WriteLine(DebugLevel.Error, "Notice numeric validation exception.");
                        DebugLog.WriteException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// The open input screen.
        /// </summary>
        private void OpenInputScreen()
        {
            // Runs only after a tap set _selectedItem; a null item opens nothing.
            if (_selectedItem != null)
            {
                if (_selectedItem.ClickHandler != null)
                {
                    // The item's own ClickHandler runs first. The editor for its ControlType is
                    // still opened afterwards.
                    _selectedItem.ClickHandler();
                }

                // Control types not listed below open no editor.
                switch (_selectedItem.ControlType)
                {
                    case ControlType.Alpha:
                        {
                            // The editor is pre-filled with the current value's text. A validation
                            // regex is built only when the item defines a non-empty pattern.
                            SendNotification(
                                new ShellShowKeyInputNotification
                                    {
                                        InputType = InputType.Alpha, 
                                        ScreenTitle = "Enter " + _selectedItem.Key, 
                                        ValidationRegex =
                                            !string.IsNullOrEmpty(_selectedItem.RegexpValidation)
                                                ? new System.Text.RegularExpressions.Regex(
                                                    _selectedItem.RegexpValidation)
                                                : null, 
                                        SubmitDelegate = OnAlphaNumericEdit, 
                                        Target =
                                            (_selectedItem.Value != null)
                                                ? new DefaultInput(_selectedItem.Value.ToString())
                                                : null, 
                                        ShowSpaceButton = _selectedItem.AllowSpace
                                    });
                        }

                        break;
                    case ControlType.Numeric:
                        {
                            // Same as Alpha, with no space-button setting, plus
                            // OnNumericValidation so the item's GreaterThan and LessThan bounds
                            // are checked before submit.
                            SendNotification(
                                new ShellShowKeyInputNotification
                                    {
                                        InputType = InputType.Numeric, 
                                        ScreenTitle = "Enter " + _selectedItem.Key, 
                                        ValidationRegex =
                                            !string.IsNullOrEmpty(_selectedItem.RegexpValidation)
                                                ? new System.Text.RegularExpressions.Regex(
                                                    _selectedItem.RegexpValidation)
                                                : null, 
                                        SubmitDelegate = OnAlphaNumericEdit, 
                                        ValidationDelegate = OnNumericValidation, 
                                        Target =
                                            (_selectedItem.Value != null)
                                                ? new DefaultInput(_selectedItem.Value.ToString())
                                                : null
                                    });
                        }

                        break;
                    case ControlType.SelectionList:
                        {
                            // A null DataSource becomes an empty list, so the select screen always
                            // gets a list.
                            var cmd = new ShellShowSelectListNotification { SubmitDelegate = OnSelectionEditEdit, DataSource = _selectedItem.DataSource ?? new List<object>(), ScreenTitle = "Select " + _selectedItem.Key };
                            SendNotification(cmd);
                        }

                        break;
                    case ControlType.Predefined:
                        {
                            // The pick list is offered only while the item has no value and has
                            // choices. After a choice is made, later taps open the multiline
                            // editor pre-filled with that text. For example, choosing a comment
                            // first shows the list, and tapping again lets the user edit the
                            // chosen text.
                            if (_selectedItem.Value == null && _selectedItem.DataSource != null
                                && _selectedItem.DataSource.Count != 0)
                            {
                                SendNotification(
                                    new ShellShowSelectListNotification
                                        {
                                            SubmitDelegate = OnPredefinedEdit, 
                                            DataSource = _selectedItem.DataSource, 
                                            ScreenTitle = "Select " + _selectedItem.Key
                                        });
                            }
                            else
                            {
                                SendNotification(
                                    new ShellShowMultilineKeyInputNotification
                                        {
                                            ScreenTitle = "Enter " + _selectedItem.Key, 
                                            ValidationRegex =
                                                !string.IsNullOrEmpty(_selectedItem.RegexpValidation)
                                                    ? new System.Text.RegularExpressions.Regex(
                                                        _selectedItem.RegexpValidation)
                                                    : null, 
                                            SubmitDelegate = OnAlphaNumericEdit, 
                                            Target =
                                                (_selectedItem.Value != null)
                                                    ? new DefaultInput(_selectedItem.Value.ToString())
                                                    : null, 
                                            MaxChars = _selectedItem.MaxChars
                                        });
                            }
                        }

                        break;
                    case ControlType.MultiLineText:
                        {
                            // Opens the multiline editor, pre-filled, with the item's MaxChars
                            // limit.
                            SendNotification(
                                new ShellShowMultilineKeyInputNotification
                                    {
                                        ScreenTitle = "Enter " + _selectedItem.Key, 
                                        ValidationRegex =
                                            !string.IsNullOrEmpty(_selectedItem.RegexpValidation)
                                                ? new System.Text.RegularExpressions.Regex(
                                                    _selectedItem.RegexpValidation)
                                                : null, 
                                        SubmitDelegate = OnAlphaNumericEdit, 
                                        Target =
                                            (_selectedItem.Value != null)
                                                ? new DefaultInput(_selectedItem.Value.ToString())
                                                : null, 
                                        MaxChars = _selectedItem.MaxChars
                                    });
                        }

                        break;
                }
            }
        }
        #endregion

    }
}
