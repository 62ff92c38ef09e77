/*
 * Runs a portrait payment screen where the user picks an amount and assigns it to a payment type,
 * then keeps a running total. An amount comes either from a page of up to five rate buttons,
 * filled from RateButtonAmounts, or from the More button via SetMoreButtonValue; the chosen button
 * is stored in SelectedButton and its value in _buttonValues. Tapping a payment button copies that
 * value into the button's PaymentButtonInfo, relabels the button and recalculates TotalAmount,
 * which updates the total label and raises TotalAmountChanged. SetCurrentViewContent must run
 * before any other member, because it looks up the buttons, wires their handlers and fills the
 * lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.App;
using Android.Content;
using Cybelor.EvraRen.CustomUI.Controls.Buttons;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using Button = Android.Widget.Button;
using TextView = Android.Widget.TextView;
using ControlEventArgs = Cybelor.EvraRen.FluidUI.Controls.ControlEventArgs;
using Cybelor.EvraRen.Utility;
using View = Android.Views.View;
using System.Linq;


namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Payment
{
    /// <summary>
    /// Locks the screen to portrait orientation.
    /// </summary>
    [Activity (Label = "Payment", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class PaymentView : MicroFormView 
    {
        #region members

        // number of rate buttons
        private int _rateButtonsCount = 5;

        // start index to use for determining current set of rates which we use 
        // to render the rate buttons
        private int _ratesStartIndex = 0;

        // currently selected button
        private Button _selectedButton = null;

        private Button _btnRate0;

        // button at position 1
        private Button _btnRate1;

        // button at position 2
        private Button _btnRate2;

        // button at position 3
        private Button _btnRate3;

        // button at position 4
        private Button _btnRate4;

        // button at position 5
        private Button _btnRate5;

        // button at position 6
        private Button _btnRate6;

        // more button
        private Button _btnMore;

        // total amount being paid
        private TextView _labelTotal;


        /// <summary>
        /// Backing field for IsPortrait.
        /// </summary>
        private bool _isPortrait;

        /// <summary>
        /// Payment buttons in the order SetCurrentViewContent adds them.
        /// </summary>
        private List<Button> _paymentButtons = new List<Button>();

        /// <summary>
        /// Visible rate slots in position order; index n shows entry _ratesStartIndex + n of
        /// RateButtonAmounts.
        /// </summary>
        private List<Button> _rateButtons = new List<Button>();

        /// <summary>
        /// Amount each rate button or the More button currently stands for; PaymentButtonClick
        /// reads the selected button's entry from here.
        /// </summary>
        private Dictionary<Button, decimal> _buttonValues = new Dictionary<Button, decimal>();

        #endregion

        #region constructors

        public PaymentView()
            : base()
        {
        }

        /// <summary>
        /// Passes the rectangle's position and size to the base view.
        /// </summary>
        public PaymentView( Rectangle bounds )
            : base( bounds.X, bounds.Y, bounds.Width, bounds.Height )
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Links each payment button to its name, type, amount and dirty flag; the info's Control
        /// is the same button as its key.
        /// </summary>
        public readonly Dictionary<Button, PaymentButtonInfo> PaymentButtonInfos = new Dictionary<Button, PaymentButtonInfo>();

        /// <summary>
        /// Holds the rate or More button whose amount the next payment-button tap will use.
        /// </summary>
        public Button SelectedButton
        {
            get { return _selectedButton; }
            set
            {
                // Choosing the button that is already selected clears the selection. Choosing a
                // different button, or null, first clears the old button's Selected flag and then
                // stores the new value.
                if ( _selectedButton != null )
                {
                    if ( _selectedButton == value )
                        _selectedButton = null;
                    else
                    {
                        if ( _selectedButton != null )
                            _selectedButton.Selected = false;
                        else
                            DeselectMore();
                        _selectedButton = value;
                    }
                }
                else
                    _selectedButton = value;
            }
        }

        /// <summary>
        /// 1st custom payment type.
        /// </summary>
        public Button ButtonPaymentCustom1 { get; private set; }

        /// <summary>
        /// 2nd custom payment type.
        /// </summary>
        public Button ButtonPaymentCustom2 { get; private set; }

        /// <summary>
        /// Cash payment type.
        /// </summary>
        public Button ButtonPaymentCash { get; private set; }

        /// <summary>
        /// Credit payment type.
        /// </summary>
        public Button ButtonPaymentCredit { get; private set; }

        /// <summary>
        /// Validation payment type.
        /// </summary>
        public Button ButtonPaymentValid { get; private set; }

        /// <summary>
        /// OrientationChanged is raised only when the value actually changes.
        /// </summary>
        public bool IsPortrait
        {
            get { return _isPortrait; }
            set
            {
                if (_isPortrait != value)
                {
                    _isPortrait = value;
                    OnOrientationChanged();
                }
            }
        }

        /// <summary>
        /// Triggered when the view is rotated from landscape to portrait and vice versa.
        /// </summary>
        public event EventHandler OrientationChanged;

        private void OnOrientationChanged()
        {
            this.OrientationChanged?.Invoke(this, new EventArgs());
        }

        #endregion

        #region methods

        /// <summary>
        /// Loads the layout and looks up every control. The handlers and lookup tables built here
        /// are what all later methods rely on. The final RatesButtonsUpdate hides the rate slots
        /// while no amounts are set.
        /// </summary>
        protected override void SetCurrentViewContent()
        {
            SetContentView(Resource.Layout.PaymentView);
            
            _btnRate1 = FindViewById<Button>(Resource.Id.RateBtn1);
            _btnRate2 = FindViewById<Button>(Resource.Id.RateBtn2);
            _btnRate3 = FindViewById<Button>(Resource.Id.RateBtn3);
            _btnRate4 = FindViewById<Button>(Resource.Id.RateBtn4);
            _btnRate0 = FindViewById<Button>(Resource.Id.RateBtn0);
            _btnRate0.Click += new EventHandler(RateButtonClick);

            _btnRate1.Click += new EventHandler(RateButtonClick);
            _btnRate2.Click += new EventHandler(RateButtonClick);
            _btnRate3.Click += new EventHandler(RateButtonClick);
            _btnRate4.Click += new EventHandler(RateButtonClick);

            _btnMore = FindViewById<Button>(Resource.Id.MoreBtn);
            _btnMore.Click += new EventHandler(MoreButtonClick);

            // A long press on More does not page the rates; it only raises MoreButtonTapNHold for
            // the owner.
            _btnMore.LongClickable = true;
            _btnMore.LongClick += OnMoreButtonTapNHold;

            _rateButtons.Add(_btnRate0);
            _rateButtons.Add(_btnRate1);
            _rateButtons.Add(_btnRate2);
            _rateButtons.Add(_btnRate3);
            _rateButtons.Add(_btnRate4);


            #region pnlPayment
        
            _labelTotal = FindViewById<TextView>(Resource.Id.TxtTotal);
            // A long press on the total clears every payment amount through LabelTotalTapNHold.
            _labelTotal.LongClick += LabelTotalTapNHold;
            ButtonPaymentCash = FindViewById<Button>(Resource.Id.PayBtn0);
            ButtonPaymentCash.Click += new EventHandler(PaymentButtonClick);
            ButtonPaymentCash.LongClick += PaymentButtonTapNHold;
            // Each payment button is keyed to its own info, so a button appears only once in
            // PaymentButtonInfos.
            PaymentButtonInfos.Add(ButtonPaymentCash, new PaymentButtonInfo("Cash", PaymentTypes.Cash, ButtonPaymentCash));
            
            ButtonPaymentCredit = FindViewById<Button>(Resource.Id.PayBtn2);
            ButtonPaymentCredit.Click += new EventHandler(PaymentButtonClick);
            ButtonPaymentCredit.LongClick += PaymentButtonTapNHold;
            PaymentButtonInfos.Add(ButtonPaymentCredit, new PaymentButtonInfo("Credit", PaymentTypes.Credit, ButtonPaymentCredit));
            ButtonPaymentCustom1 = FindViewById<Button>(Resource.Id.PayBtn3);
            ButtonPaymentCustom1.Click += new EventHandler(PaymentButtonClick);
            ButtonPaymentCustom1.LongClick += PaymentButtonTapNHold;
            PaymentButtonInfos.Add(ButtonPaymentCustom1, new PaymentButtonInfo("Custom 1", PaymentTypes.Custom1, ButtonPaymentCustom1));
            ButtonPaymentCustom2 = FindViewById<Button>(Resource.Id.PayBtn4);
            ButtonPaymentCustom2.Click += new EventHandler(PaymentButtonClick);
            ButtonPaymentCustom2.LongClick += PaymentButtonTapNHold;
            PaymentButtonInfos.Add(ButtonPaymentCustom2, new PaymentButtonInfo("Custom 2", PaymentTypes.Custom2, ButtonPaymentCustom2));
            ButtonPaymentValid = FindViewById<Button>(Resource.Id.PayBtn5);
            ButtonPaymentValid.Click += new EventHandler(PaymentButtonClick);
            ButtonPaymentValid.LongClick += PaymentButtonTapNHold;
            PaymentButtonInfos.Add(ButtonPaymentValid, new PaymentButtonInfo("Valid", PaymentTypes.Validation, ButtonPaymentValid));
            
            _paymentButtons.Add(ButtonPaymentCash);
            _paymentButtons.Add(ButtonPaymentCredit);
            _paymentButtons.Add(ButtonPaymentCustom1);
            _paymentButtons.Add(ButtonPaymentCustom2);
            _paymentButtons.Add(ButtonPaymentValid);

            
            #endregion

            RatesButtonsUpdate();
        }

        public event EventHandler MoreButtonTapNHold;

        private List<decimal> _rateButtonAmounts;
        /// <summary>
        /// Assigning a new list starts again at the first page. Assigning the same instance keeps
        /// the current page and only refreshes labels and stored values, so a list changed in place
        /// should be assigned again.
        /// </summary>
        public List<decimal> RateButtonAmounts
        {
            set
            {
                if (_rateButtonAmounts != value)
                {
                    _ratesStartIndex = 0;
                    _rateButtonAmounts = value;
                    RatesButtonsUpdate();
                }
                else
                {
                    RatesButtonsUpdate();
                }
            }

            get
            {
                return _rateButtonAmounts;
            }
        }

        //default payment type
        public PaymentTypes? DefaultPayType = null;
        /// <summary>
        /// When false, a rate tap applies its amount straight to DefaultPayType. Every payment tap
        /// also clears the existing amounts first, so the form holds one payment type at a time.
        /// </summary>
        public bool EnableMultiplePayTypes = false;

        /// <summary>
        /// Returns null when DefaultPayType is null or has no matching button.
        /// </summary>
        public Button GetButtonByDefaultPayType()
        {
            switch (DefaultPayType)
            {
                case PaymentTypes.Cash:
                    return ButtonPaymentCash;
                case PaymentTypes.Credit:
                    return ButtonPaymentCredit;
                case PaymentTypes.Validation:
                    return ButtonPaymentValid;
                case PaymentTypes.Custom1:
                    return ButtonPaymentCustom1;
                case PaymentTypes.Custom2:
                    return ButtonPaymentCustom2;
            }
            return null;
        }

        /// <summary>
        /// Throws ArgumentException when no payment button carries the requested type.
        /// </summary>
        public decimal GetPaymentAmount(PaymentTypes type)
        {
            foreach (Button btn in PaymentButtonInfos.Keys)
            {
                if (PaymentButtonInfos[btn].PaymentType == type)
                    return PaymentButtonInfos[btn].Amount;
            }
            throw new ArgumentException("Attempt to retrieve invalid payment type");
        }

        /// <summary>
        /// Visibility is worked out from each button's current text before the forced reset to
        /// zero, which sets the text back to the plain name. Clean flags are set afterwards because
        /// that reset marks every button dirty.
        /// </summary>
        public void ResetForm()
        {
            foreach (Button btn in PaymentButtonInfos.Keys)
            {
                UIHelper.SetVisible(btn, !string.IsNullOrEmpty(btn.Text));
                SetPaymentButtonAmount(PaymentButtonInfos[btn].Control, 0, true);
            }

            MarkButtonsAsClean();

            _ratesStartIndex = 0;
            RatesButtonsUpdate();
            SelectedButton = null;
        }

        /// <summary>
        /// Uses force, so the Credit restriction in SetPaymentButtonAmount does not apply here.
        /// </summary>
        public void SetPaymentAmountByType(PaymentTypes type, decimal amount)
        {
            foreach (Button btn in PaymentButtonInfos.Keys)
            {
                if (PaymentButtonInfos[btn].PaymentType == type)
                    SetPaymentButtonAmount(PaymentButtonInfos[btn].Control, amount, true);
            }
        }

        public void MarkButtonsAsClean()
        {
            foreach (Button btn in PaymentButtonInfos.Keys)
            {
                PaymentButtonInfos[btn].Dirty = false;
            }
        }

        /// <summary>
        /// True if any amount has been set since the last MarkButtonsAsClean or ResetForm.
        /// </summary>
        public bool AnyButtonsDirty()
        {
            foreach (Button btn in PaymentButtonInfos.Keys)
            {
                if (PaymentButtonInfos[btn].Dirty)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Without force, the Credit button is refused unless PaymentSource equals HonorBox, and
        /// false is returned with nothing changed. Otherwise the amount is stored and the button is
        /// marked dirty even when the amount is zero. The label is the name, followed by a second
        /// line with the amount in two-decimal currency format when the amount is non-zero.
        /// </summary>
        private bool SetPaymentButtonAmount(Button button, decimal amount, bool force)
        {
            if ((!force) && button == ButtonPaymentCredit && PaymentSource != Model.PaymentSource.HonorBox)
                return false;

            PaymentButtonInfos[button].Dirty = true;
            PaymentButtonInfos[button].Amount = amount;
            button.Text = PaymentButtonInfos[button].Name;
            if (amount != 0)
                button.Text = button.Text + "\n" + PaymentButtonInfos[button].Amount.ToString("C2");
            RecalcTotal();
            return true;
        }

        /// <summary>
        /// Sums the stored amounts of all payment buttons. Going through the TotalAmount setter
        /// keeps the label and change event in step.
        /// </summary>
        private void RecalcTotal()
        {
            TotalAmount = 0;
            foreach (Button btn in PaymentButtonInfos.Keys)
            {
                TotalAmount += PaymentButtonInfos[btn].Amount;
            }
        }

        /// <summary>
        /// Clears the pressed button's amount (not forced). PaymentChanged is raised only if the
        /// clear was accepted.
        /// </summary>
        private void PaymentButtonTapNHold(object sender, EventArgs e)
        {
            if (!(sender is Button btn))
                return;

            if (SetPaymentButtonAmount(btn, 0, false))
                PaymentChanged?.Invoke(this, e);
        }

        private void RenderPaymentButtons()
        {
            foreach (Button button in _paymentButtons)
            {
                if (button != null && PaymentButtonInfos.ContainsKey(button) && PaymentButtonInfos[button].Amount != 0 && button != _labelTotal)
                {
                    using (Graphics g = this.CreateGraphics())
                    {
                        var s = g.MeasureString("|", Font ?? new Font(FontFamily.GenericSerif, 8, FontStyle.Regular));
                    }
                }
            }
        }

        public event EventHandler PaymentChanged;

        private decimal _totalAmount;

        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                // Setting the same value does nothing, so no event is raised when a recalculation
                // gives an unchanged total.
                if (value != _totalAmount)
                {
                    _labelTotal.Text = value.ToString("C");
                    decimal oldVal = _totalAmount;
                    _totalAmount = value;
                    OnTotalAmountChanged(oldVal, value);
                }
            }
        }

        private void OnTotalAmountChanged(decimal oldVal, decimal newVal)
        {
            // Copies the delegate so a handler that unsubscribes during the call cannot null the
            // field between the check and the invoke.
            var copy = this.TotalAmountChanged;
            copy?.Invoke(this, new ChangedEventArgs<decimal>(oldVal, newVal));
        }

        public event EventHandler<ChangedEventArgs<decimal>> TotalAmountChanged;

        #region rate button handling

        /// <summary>
        /// Shows one page of at most _rateButtonsCount amounts, starting at _ratesStartIndex. For
        /// example, with 12 amounts and a start of 10, endIndex is min(15, 12) = 12: slots 0 and 1
        /// show amounts 10 and 11, and slots 2 to 4 are hidden.
        /// </summary>
        private void RatesButtonsUpdate()
        {
            if (_rateButtonAmounts == null)
            {
                // With no amounts set, every slot is hidden and no stored values are changed.
                for (int n = 0; n < _rateButtonsCount; n++)
                    UIHelper.SetVisible(_rateButtons[n], false);

                return;
            }

            int endIndex = Math.Min(_ratesStartIndex + _rateButtonsCount, RateButtonAmounts.Count);
            // set rate buttons for current index
            for (int n = _ratesStartIndex; n < endIndex; n++)
            {
                var ctrl = _rateButtons[n - _ratesStartIndex];
                if (ctrl != null)
                {
                    UIHelper.SetVisible(ctrl, true);
                    ctrl.Text = _rateButtonAmounts[n].ToString("C");
                    // Records the amount under the slot button so a later payment tap can read it
                    // back.
                    AddButtonAmount(ctrl, RateButtonAmounts[n]);
                }
            }

            // hide rate buttons which are past current end index;
            for (int n = endIndex; n < _ratesStartIndex + _rateButtonsCount; n++)
                UIHelper.SetVisible(_rateButtons[n - _ratesStartIndex], false);
        }

        /// <summary>
        /// Inserts the amount or overwrites the existing entry, so a button keeps only its latest
        /// amount.
        /// </summary>
        private void AddButtonAmount(Button button, decimal amount)
        {
            if (_buttonValues.ContainsKey(button))
                _buttonValues[button] = amount;
            else
                _buttonValues.Add(button, amount);
        }

        /// <summary>
        /// Only FluidButton controls are affected. The pink skin color is set and the cached bitmap
        /// is cleared so the button is redrawn with it; FlashEnd does the same with the form text
        /// color.
        /// </summary>
        private static void Flash(object sender, ControlEventArgs e)
        {
            var btn = (e.Control as FluidButton);
            if (btn == null)
                return;

            btn.BackColor = Skin.Current.GetColor(SkinColor.Pink);
            btn.ClearCachedBitmap();
        }

        private static void FlashEnd(object sender, ControlEventArgs e)
        {
            var btn = (e.Control as FluidButton);
            if (btn == null)
                return;

            btn.BackColor = Skin.Current.GetColor(SkinColor.FormTextColor);
            btn.ClearCachedBitmap();

        }

        /// <summary>
        /// Flips Selected and then sets it to false, so the button always ends up unselected.
        /// </summary>
        private static void AnimatePaymentButton(Button button)
        {
            button.Selected = !button.Selected;
            button.Selected = false;
        }

        /// <summary>
        /// Unselects More and puts back its plain caption.
        /// </summary>
        private void DeselectMore()
        {
            _btnMore.Selected = false;
            _btnMore.Text = "More";
        }

        /// <summary>
        /// Shows the amount on More and stores it as More's value in _buttonValues.
        /// </summary>
        private void SelectMore(decimal amount)
        {
            _btnMore.Selected = true;
            AddButtonAmount(_btnMore, amount);
            _btnMore.Text = amount.ToString("C");
        }

        /// <summary>
        /// Flips the tapped slot's Selected flag and then passes it to SelectedButton, so a second
        /// tap on the same slot clears the selection. In single-type mode with a default type, the
        /// amount is applied at once to the default payment button.
        /// </summary>
        private void RateButtonClick(object sender, EventArgs e)
        {
            var btn = sender as Button;
            btn.Selected = !btn.Selected;
            
            SelectedButton = btn;
            if (!EnableMultiplePayTypes && DefaultPayType != null)
            {
                PaymentButtonClick(GetButtonByDefaultPayType(), null);
            }
        }

        /// <summary>
        /// Clears all five payment amounts one by one with force off, so Credit is only cleared
        /// when PaymentSource is HonorBox. PaymentChanged is raised once for each accepted clear.
        /// </summary>
        public void LabelTotalTapNHold(object sender, EventArgs e)
        {
            PaymentButtonTapNHold(ButtonPaymentCredit, null);
            PaymentButtonTapNHold(ButtonPaymentCustom1, null);
            PaymentButtonTapNHold(ButtonPaymentCustom2, null);
            PaymentButtonTapNHold(ButtonPaymentCash, null);
            PaymentButtonTapNHold(ButtonPaymentValid, null);
        }

        public event EventHandler PaymentButtonCashed;

        /// <summary>
        /// Credit taps are ignored here. With a selected source, single-type mode first clears
        /// every amount, then copies the selected button's stored value onto the tapped button.
        /// PaymentButtonCashed is raised only when a source was selected, and the selection is
        /// always cleared at the end.
        /// </summary>
        public void PaymentButtonClick(object sender, EventArgs e)
        {
            var btn = sender as Button;

            if (btn == ButtonPaymentCredit)
                return;

            if (btn == null)
                return;

            if (SelectedButton != null)
            {
                if (!EnableMultiplePayTypes)
                    LabelTotalTapNHold(this, null);
                // SelectedButton is always a rate slot or More, both of which get an entry in
                // _buttonValues before they can be selected.
                decimal amount = _buttonValues[SelectedButton];
                SetPaymentButtonAmount(btn, amount, false);
            }
            AnimatePaymentButton(btn);

            if (SelectedButton != null)
                PaymentButtonCashed?.Invoke(this, e);

            SelectedButton = null;
        }

        private void OnMoreButtonTapNHold(object sender, EventArgs e)
        {
            MoreButtonTapNHold?.Invoke(sender, e);
        }

        /// <summary>
        /// When true, SetMoreButtonValue never applies its amount automatically.
        /// </summary>
        public bool NoStallMode = false;
        /// <summary>
        /// Compared with Model.PaymentSource.HonorBox to decide whether Credit accepts unforced
        /// changes.
        /// </summary>
        public ushort PaymentSource;

        /// <summary>
        /// Shows the value on More and selects it. The amount is applied to the default payment
        /// button only if simulateClick is set, NoStallMode is off, only one payment type is
        /// allowed and a default type exists.
        /// </summary>
        public void SetMoreButtonValue(decimal value, bool simulateClick)
        {

            SelectMore(value);
            SelectedButton = _btnMore;
            if (!NoStallMode && !EnableMultiplePayTypes && DefaultPayType != null)
            {
                if (simulateClick)
                    PaymentButtonClick(GetButtonByDefaultPayType(), null);
            }
        }

        /// <summary>
        /// Clears the selection and moves to the next page of rates, going back to the first page
        /// after the last one. For example, with 12 amounts the start index goes 0, 5, 10 and then
        /// back to 0; with five or fewer amounts it stays at 0.
        /// </summary>
        private void MoreButtonClick(object sender, EventArgs e)
        {
            SelectedButton = null;
            if (RateButtonAmounts == null)
                return;

            if (RateButtonAmounts.Count > _rateButtonsCount)
            {
                if (_ratesStartIndex + _rateButtonsCount < RateButtonAmounts.Count)
                {
                    _ratesStartIndex += _rateButtonsCount;
                }
                else
                {
                    _ratesStartIndex = 0;
                }
            }
            else
            {
                _ratesStartIndex = 0;
            }

            RatesButtonsUpdate();
        }

        #endregion

        #endregion

        #region static methods

        /// <summary>
        /// TwoStateButton that sets its normal, selected and background colors and its font from
        /// the current skin.
        /// </summary>
        class PaymentButton : TwoStateButton
        {
            public PaymentButton()
            {
                BackColor = Skin.Current.GetColor(SkinColor.FluxTextColor);
                SelectedBackColor = Skin.Current.GetColor(SkinColor.Pink);
                StandardBackColor = Skin.Current.GetColor(SkinColor.FluxTextColor);
                Font = Skin.Current.GetFont(SkinFont.SmallButton);
            }
        }


        #endregion
    }
}
