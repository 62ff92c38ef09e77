/*
 * A portrait Android activity for entering a vehicle plate. SetCurrentViewContent inflates the
 * layout, binds two buttons, a text field and a label, forces capital letters and opens the
 * keyboard on the field. Text changes, Enter and long-press are relayed to public events, and
 * Enter is checked against ValidationRegex when one is set. Cost sets the label text. ShowError
 * marks the field, and HideError, a form click or a passing Enter check clears it. Both Dispose
 * overloads hide the keyboard before base disposal.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Vehicle
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Text.RegularExpressions;
    using Android.App;  
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Text;
    using Android.Views;
    using Android.Widget;
    using Android.Views.InputMethods;
    using Android.Graphics.Drawables;

    using Cybelor.EvraRen.FluidUI;
    using Cybelor.EvraRen.FluidUI.Controls;
    using Cybelor.PriroDor.Mobile.Common.View;
    using Cybelor.PriroDor.Mobile.Common.View.Input;

    [Activity(Label = "Vehicle", ScreenOrientation = ScreenOrientation.Portrait)]			
    public class VehicleView : MicroFormView
    {
        private EditText _textPlate;
        public TextView LabelPlate;
        public ImageButton ButtonEnter;
        public ImageButton ButtonPermit;

        /// <summary>
        /// The field is bound in SetCurrentViewContent, so using this earlier fails. The setter
        /// writes only when the value differs and then puts the caret at the end, for example 6 for
        /// "ABC123", or 0 for null.
        /// </summary>
        public string PlateText
        {
            get { return _textPlate.Text; }
            set 
            {
                if (_textPlate.Text != value)
                {
                    _textPlate.Text = value;
                    _textPlate.SetSelection(value != null ? value.Length : 0);
                }
            }
        }

        /// <summary>
        /// When this is null, Enter is not checked. Regex.IsMatch accepts a match anywhere in the
        /// text unless the pattern is anchored.
        /// </summary>
        public string ValidationRegex;
        public string SecondaryTag;

        private Decimal _cost;
        /// <summary>
        /// Needs LabelPlate to be bound first. Zero shows "Plate", and any other amount is
        /// formatted as currency for the current culture, so 2.5 under en-US gives "Plate($2.50)".
        /// </summary>
        public Decimal Cost
        {
            get { return _cost; }
            set
            {
                _cost = value;
                if (_cost == 0)
                    LabelPlate.Text = "Plate";
                else
                    LabelPlate.Text = "Plate(" + _cost.ToString("C") + ")";
            }
        }

        public void HideError()
        {
            _textPlate.Error = null;
        }

        public void ShowError()
        {
            _textPlate.SetError("Invalid plate number", null);
        }

        public VehicleView()
        {
        }

        public VehicleView(int x, int y, int w, int h)
            : base(x, y, w, h)
        {
        }

        public VehicleView(System.Drawing.Rectangle bounds)
            : this(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }

        public event EventHandler PlateTextChanged;

        public event EventHandler EnterClick;

        public event EventHandler EnterTapNHold;

        public event EventHandler PermitClick;

        /// <summary>
        /// The layout must be set before the FindViewById lookups. ButtonPermit is bound to the
        /// VehBtnClr view, and its click clears the plate.
        /// </summary>
        protected override void SetCurrentViewContent()
        {
            SetContentView(Resource.Layout.VehicleView);

            ButtonEnter = FindViewById<ImageButton>(Resource.Id.VehBtnEnter);
            ButtonPermit = FindViewById<ImageButton>(Resource.Id.VehBtnClr);
            _textPlate = FindViewById<EditText>(Resource.Id.VehTxt);
            LabelPlate = FindViewById<TextView>(Resource.Id.VehLbl);

            // Replaces the whole input type with the capital-characters flag.
            _textPlate.InputType = InputTypes.TextFlagCapCharacters;
            ButtonEnter.Click += OnEnterClick;
            ButtonPermit.Click += OnClrClick;
            ButtonEnter.LongClick += OnEnterEnterTapNHold;
            _textPlate.AfterTextChanged += OnPlateTextChanged;

            ShowKeyboard();
            _textPlate.RequestFocus();
        }

        /// <summary>
        /// Any click on the form first removes the plate error, then defers to the base handling.
        /// </summary>
        public override bool OnClick(Cybelor.EvraRen.FluidUI.Controls.PointEventArgs p)
        {
            HideError();
            return base.OnClick(p);
        }

        public void EnableEnterTapNHold()
        { }

        public void DisableEnterTapNHold()
        { }

        protected override void Dispose(bool disposing)
        {
            HideKeyboard();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Passes the EditText as sender, unchanged.
        /// </summary>
        void OnPlateTextChanged(object sender, EventArgs e)
        {
            if (PlateTextChanged != null)
                PlateTextChanged(sender, e);
        }

        /// <summary>
        /// A failed match shows the error and returns, so EnterClick is not raised. A pass clears
        /// any earlier error.
        /// </summary>
        void OnEnterClick(object sender, EventArgs e)
        {
            if (ValidationRegex != null)
            {
                if (!Regex.IsMatch(_textPlate.Text, ValidationRegex))
                {
                    ShowError();
                    return;
                }
                else
                {
                    HideError();
                }
            }

            if (EnterClick != null)
                EnterClick(sender, e);
        }

        void OnEnterEnterTapNHold(object sender, EventArgs e)
        {
            if (EnterTapNHold != null)
                EnterTapNHold(sender, e);
        }

        /// <summary>
        /// Goes through PlateText, so a non-empty plate becomes "" and raises a text-change relay.
        /// </summary>
        void OnClrClick(object sender, EventArgs e)
        {
            PlateText = "";
        }

        void OnPermitClick(object sender, EventArgs e)
        {
            if (PermitClick != null)
                PermitClick(sender, e);
        }

        /// <summary>
        /// ErrorPanel is nulled after disposal, so a second call skips it.
        /// </summary>
        public override void Dispose()
        {
            HideKeyboard();
            if (ErrorPanel != null)
            {
                ErrorPanel.Dispose();
                ErrorPanel = null;
            }

            base.Dispose();
        }

        protected ErrorPanel ErrorPanel;
    }
}
