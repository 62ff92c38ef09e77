/*
 * Renders one row of an inventory list: three text labels across the top (stall, amount, plate)
 * and a row of four image buttons beneath them. The buttons are visible only on the row whose
 * ItemIndex equals the parent box's ClickedItemIndex. InitControl sets the font and anchoring,
 * then builds the buttons and labels. OnItemUpdate receives an InventoryPackage and sets the text
 * colour, the label texts and each button's visibility from its fields and the parent box's
 * InventoryOpenTime. Every button is wired to OnButtonClick and carries a Command string;
 * SwitchStallMode rewrites the third and fourth buttons' roles, and the clicked row gets a
 * vertical gradient background.
 */
using System;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.Model;
using System.Drawing;
using Cybelor.EvraRen.CustomUI.Controls;
using System.Windows.Forms;
using Cybelor.EvraRen.CustomUI.Controls.Buttons;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;


namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    public class InventoryTemplate : AInventoryTemplate
    {
        private const int _paddingLeft = 5;
        private readonly int _labelHeight = 20*Skin.ScreenScaleFactor;

        public Color ClickedForeColor = System.Drawing.Color.Empty;
        public Color ClickedBackColor = Skin.Current.GetColor(SkinColor.InventoryClickedBackColor);

        public Color ButtonsBorderColor = Color.Black;
        readonly Color _buttonForeColor = Skin.Current.GetColor(SkinColor.ButtonForeColor);

        /// <summary>
        /// Layout sizes are base pixel values multiplied by Skin.ScreenScaleFactor, so at factor 2
        /// a button is 110 wide and 96 high.
        /// </summary>
        readonly int _paddingTop = 2 * Skin.ScreenScaleFactor;
        readonly int _imageTop = 30*Skin.ScreenScaleFactor;
        readonly int _buttonHeight = 48*Skin.ScreenScaleFactor;
        readonly int _buttonWidth = 55*Skin.ScreenScaleFactor;

        /// <summary>
        /// Fraction of the row width at which the amount label starts when first built; 0.4 of a
        /// 240-pixel row puts it at x = 96, and the stall label gets the remaining 0.6.
        /// </summary>
        public float CostOffsetPercent = .4f;
        /// <summary>
        /// Width in pixels of the plate label, which is placed flush against the row's right edge.
        /// </summary>
        public int SerialOffset = 100*Skin.ScreenScaleFactor;
        public int LetterWidth = 8;

        public bool NoStallMode = false;

        /// <summary>
        /// The payment and vehicle buttons keep a fixed command, while _button3 and _button4 are
        /// reassigned by SwitchStallMode.
        /// </summary>
        private FluidButton _buttonPayment;
        private FluidButton _buttonVehicle;
        private FluidButton _button3;
        private FluidButton _button4;

        FluidLabel _labelStall;
        FluidLabel _labelCost;
        FluidLabel _labelSerial;

        #region Constructors

        public InventoryTemplate()
        {
        }

        public InventoryTemplate(int x,int y,int w,int h)
            : base(x, y, w, h) { }

        #endregion

        #region Properties

        /// <summary>
        /// These three properties read and write the label fields directly, so they only work after
        /// InitControl has created the labels; before that the fields are null.
        /// </summary>
        public string StallText {
            get { return _labelStall.Text; }
            set { _labelStall.Text = value; }
        }

        public string PaymentText
        {
            get { return _labelCost.Text; }
            set { _labelCost.Text = value; }
        }

        public string PlateText
        {
            get { return _labelSerial.Text; }
            set { _labelSerial.Text = value; }
        }

        #endregion

        /// <summary>
        /// Font must be set before InitButtons runs, because each button copies this control's Font
        /// when it is created.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();

            // The gradient painter draws only for the clicked row.
            this.PaintBackground += PaintBackgroudGradient;
            this.Font = Skin.Current.GetFont(SkinFont.MediumFont);
            this.Anchor = AnchorStyles.Bottom |
                          AnchorStyles.Top |
                          AnchorStyles.Left |
                          AnchorStyles.Right;

            InitButtons();
            InitLabels();
        }

        /// <summary>
        /// true gives the third and fourth buttons Permit and Check roles, and false restores
        /// Notice and Empty. Only text, colour, image and Command change; position and visibility
        /// are left as they are.
        /// </summary>
        public void SwitchStallMode(bool noStall)
        {
            if(noStall)
            {
                _button3.Text = "Permit";
                _button3.BackColor = Skin.Current.GetColor(SkinColor.PermitButtonBackColor);
                _button3.Image = Skin.Current.GetImage("permit.png");
                _button3.Command = InventoryNotifications.INVENTORY_PERMIT_CLICK;

                _button4.Text = "Check";
                _button4.BackColor = Skin.Current.GetColor(SkinColor.CheckButtonBackColor);
                _button4.Image = Skin.Current.GetImage("check.png");
                _button4.Command = Modules.Inventory.Controller.CheckInventoryNotification.NAME;
            } else
            {
                _button3.Text = "Notice";
                _button3.BackColor = Skin.Current.GetColor(SkinColor.NoticeButtonBackColor);
                _button3.Image = Skin.Current.GetImage("check.png");
                _button3.Command = CommonNotifications.INVENTORY_NOTICE_CLICKED;

                _button4.Text = "Empty";
                _button4.BackColor = Skin.Current.GetColor(SkinColor.EmptyButtonBackColor);
                _button4.Image = Skin.Current.GetImage("empty.png");
                _button4.Command = InventoryNotifications.INVENTORY_EMPTY_CLICKED;
            }
        }

        #region Overrides/Initialisation

        /// <summary>
        /// Visibility is reset first: the clicked row shows all four buttons and every other row
        /// hides them. The rules below may then hide individual buttons again, so the order of
        /// these steps matters.
        /// </summary>
        protected override void OnItemUpdate(object value)
        {
            if (ItemIndex == ParentBox.ClickedItemIndex) {
                AttachButtons();
            } else {
                DetachButtons();
            }

            var package = value as InventoryPackage;
            if (package != null)
            {
                // The clicked row always uses the active colour; the status colours below apply
                // only to the other rows.
                if (ItemIndex == ParentBox.ClickedItemIndex)
                {
                    ForeColor = Skin.Current.GetColor(SkinColor.InventoryListForeColorActive);
                }
                else {
                    try
                    {
                        // Checks run in priority order and the first match wins: blank (zero
                        // amount, no tags), expired, secondary tag only with zero amount, within
                        // 30 minutes of EndTime, else the default. Example: amount 5.00, a primary
                        // tag and EndTime 20 minutes away fail the first three tests and take the
                        // warning colour.
                        if (package.Inventory.TotalAmount == 0 && string.IsNullOrEmpty(package.Inventory.PrimaryTag) && string.IsNullOrEmpty(package.Inventory.SecondaryTag))
                        {
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryListForeColorBlank);
                        }
                        else if (DateTime.Now >= package.Inventory.EndTime)
                        {
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryListForeColorTimeOut);
                        }
                        else if (!string.IsNullOrEmpty(package.Inventory.SecondaryTag) && package.Inventory.TotalAmount == 0)
                        {
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryListForeColorSecondary);
                        }
                        else if (DateTime.Now >= package.Inventory.EndTime.Subtract(new TimeSpan(0, 30, 0)))
                        {
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryListForeColorWarning);
                        }
                        else
                        {
                            ForeColor = System.Drawing.Color.Empty;
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // If the date arithmetic throws, the row falls back to the default colour.
                        ForeColor = Color.Empty;
                    }
                }

                // With stall detail present, the stall label shows it. Without it, and only on the
                // clicked row, the fourth and payment buttons are checked individually.
                if (package.StallDetail != null)
                {
                    StallText = package.StallDetail.StallAsString();
                }
                else
                {
                    if(ItemIndex == ParentBox.ClickedItemIndex) {
                        // The fourth button shows only when the item was last seen at or before
                        // the inventory was opened and LastSeen holds a real value rather than
                        // DateTime.MinValue.
                        if(package.Inventory.LastSeen <= ParentBox.InventoryOpenTime && package.Inventory.LastSeen != DateTime.MinValue)
                            _button4.Visible = true;
                        else
                            _button4.Visible = false;
                             
                        // The payment button stays when payment was made at or after the inventory
                        // opened, or when PaymentTime has zero ticks, which is DateTime.MinValue.
                        _buttonPayment.Visible = package.Inventory.PaymentTime >= ParentBox.InventoryOpenTime || package.Inventory.PaymentTime.Ticks == 0;
                    }
                }

                // "C" formats the amount as currency in the current culture.
                PaymentText = package.Inventory.TotalAmount.ToString("C");

                // A pay-by-phone entry with DisplayListIndex -1 overrides the stall text with
                // "C2P" and hides the payment, vehicle and fourth buttons, leaving only the third.
                // It runs after the visibility rules above, so it wins over them.
                if (package.DisplayListIndex == -1 && package.Inventory.PaymentSource == Model.PaymentSource.PayByPhone){
                    StallText = "C2P";
                    _buttonVehicle.Visible = false;
                    _buttonPayment.Visible = false;
                    _button4.Visible = false;
                }

                // The secondary tag is shown, with a "P# " prefix, only when there is no primary
                // tag; otherwise the primary tag is shown even if it is empty.
                if(!string.IsNullOrEmpty(package.Inventory.SecondaryTag) && string.IsNullOrEmpty(package.Inventory.PrimaryTag))
                    PlateText = "P# " + package.Inventory.SecondaryTag;
                else
                    PlateText = package.Inventory.PrimaryTag;
            }
        }

        /// <summary>
        /// The buttons are anchored Top|Left, so without this realignment they would not spread out
        /// again when the row's width changes; height changes are ignored.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            if(newSize.Width != oldSize.Width)
            {
                AlignButtons();
                AlignLabels();
            }
        }

        private void InitButtons()
        {
            // Places the text near the bottom of the button and nudges the image up 6 scaled
            // pixels; at factor 1 the text offset is 48 - 35 = 13.
            Point textOffset = new Point(0, _buttonHeight - 35*Skin.ScreenScaleFactor);
            Point imageOffset = new Point(0, -6*Skin.ScreenScaleFactor);

            // Splits the leftover width into five equal gaps around the four buttons, with integer
            // division dropping the remainder. A 240-wide row at factor 1 gives (240 - 220) / 5 =
            // 4, so the buttons start at 4, 63, 122 and 181.
            int spacing = (Width - 4*_buttonWidth)/5;

            _buttonPayment = new AdvancedButton("Payment", spacing, _imageTop, _buttonWidth, _buttonHeight)
                                 {
                                     Anchor = AnchorStyles.Top |
                                              AnchorStyles.Left,
                                     BackColor = Skin.Current.GetColor(SkinColor.PaymentButtonBackColor),
                                     ForeColor = _buttonForeColor,
                                     BorderColor = ButtonsBorderColor,
                                     LineAlignment = StringAlignment.Center,
                                     TextOffset = textOffset,
                                     ImageOffset = imageOffset,
                                     ImageScaling = new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor),
                                     Image = Skin.Current.GetImage("payment.png"),
                                     Font = Font,
                                     Command = InventoryNotifications.INVENTORY_PAYMENT_CLICKED,
                                 };
            // All four buttons share one click handler; the action each one stands for travels in
            // its Command.
            _buttonPayment.Click += OnButtonClick;

            _buttonVehicle = new AdvancedButton("Vehicle", _buttonPayment.Right + spacing, _imageTop, _buttonWidth, _buttonHeight)
                                 {
                                     Anchor = AnchorStyles.Top |
                                              AnchorStyles.Left,
                                     BackColor = Skin.Current.GetColor(SkinColor.VehicleButtonBackColor),
                                     ForeColor = _buttonForeColor,
                                     BorderColor = ButtonsBorderColor,
                                     LineAlignment = StringAlignment.Center,
                                     TextOffset = textOffset,
                                     ImageOffset = imageOffset,
                                     ImageScaling =  new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor),
                                     Image = Skin.Current.GetImage("vehicle.png"),
                                     Font = Font,
                                     Command = InventoryNotifications.INVENTORY_VEHICLE_CLICKED
                                 };
            _buttonVehicle.Click += OnButtonClick;

            // Starts in the Notice role with the same command that SwitchStallMode(false) assigns.
            _button3 = new AdvancedButton("Notice", _buttonVehicle.Right + spacing, _imageTop, _buttonWidth, _buttonHeight)
            {
                BorderColor = Color.Black,
                Anchor = AnchorStyles.Top |
                                AnchorStyles.Left,
                BackColor = Skin.Current.GetColor(SkinColor.NoticeButtonBackColor),
                ForeColor = _buttonForeColor,
                LineAlignment = StringAlignment.Center,
                TextOffset = textOffset,
                ImageOffset = imageOffset,
                ImageScaling = new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor),
                Image = Skin.Current.GetImage("notice.png"),
                Font = Font,
                Command = CommonNotifications.INVENTORY_NOTICE_CLICKED,
            };
            _button3.Click += OnButtonClick;

            _button4 = new AdvancedButton("Empty", _button3.Right + spacing, _imageTop, _buttonWidth, _buttonHeight)
            {
                Anchor = AnchorStyles.Top |
                                AnchorStyles.Left,
                BorderColor = ButtonsBorderColor,
                BackColor = Skin.Current.GetColor(SkinColor.EmptyButtonBackColor),
                ForeColor = _buttonForeColor,
                LineAlignment = StringAlignment.Center,
                TextOffset = textOffset,
                ImageOffset = imageOffset,
                ImageScaling = new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor),
                Image = Skin.Current.GetImage("empty.png"),
                Font = Font,
                Command = InventoryNotifications.INVENTORY_EMPTY_CLICKED,
            };
            _button4.Click += OnButtonClick;

            // Buttons start hidden; OnItemUpdate shows them on the clicked row.
            DetachButtons();

            Controls.Add(_buttonPayment);
            Controls.Add(_buttonVehicle);
            Controls.Add(_button3);
            Controls.Add(_button4);
        }

        private void InitLabels()
        {
            // The stall label starts at the left padding and spans (1 - CostOffsetPercent) of the
            // width, which is 144 pixels on a 240-pixel row.
            _labelStall = new FluidLabel("", _paddingLeft, _paddingTop, (int) ((1f - CostOffsetPercent)*Width), _labelHeight)
            {
                Anchor = AnchorStyles.Top |
                                AnchorStyles.Left
            };

            _labelCost = new FluidLabel("", (int) (Width*CostOffsetPercent), _paddingTop, (int) ((SerialOffset - CostOffsetPercent)*Width), _labelHeight)
            {
                Anchor = AnchorStyles.Top |
                                AnchorStyles.Left |
                                AnchorStyles.Right
            };

            // The plate label's right edge is at Width, and it is anchored Right so it follows the
            // row edge on resize.
            _labelSerial = new FluidLabel("", Width - SerialOffset, _paddingTop, SerialOffset, _labelHeight)
            {
                Anchor = AnchorStyles.Right |
                                AnchorStyles.Top
            };

            Controls.Add(_labelStall);
            Controls.Add(_labelSerial);
            Controls.Add(_labelCost);
        }

        /// <summary>
        /// Reapplies the spacing formula from InitButtons. Each Left builds on the previous
        /// button's Right, so the assignments must stay in this order.
        /// </summary>
        private void AlignButtons()
        {
            int spacing = (Width - 4*_buttonWidth)/5;

            _buttonPayment.Left = spacing;
            _buttonVehicle.Left = _buttonPayment.Right + spacing;
            _button3.Left = _buttonVehicle.Right + spacing;
            _button4.Left = _button3.Right + spacing;

        }

        /// <summary>
        /// This re-layout uses fixed fractions instead of CostOffsetPercent. On a 240-pixel row at
        /// factor 1, the plate label goes to x 140, the amount label to x 80 with width 60, and the
        /// stall label to x 5 with width 120.
        /// </summary>
        private void AlignLabels()
        {
            _labelSerial.Bounds = new Rectangle(Width - SerialOffset, _paddingTop, SerialOffset, _labelHeight);
            _labelCost.Bounds = new Rectangle(Width/3, _paddingTop, 60*Skin.ScreenScaleFactor, _labelHeight);
            _labelStall.Bounds = new Rectangle(_paddingLeft, _paddingTop, Width/2, _labelHeight);
        }

        /// <summary>
        /// Only the clicked row is painted. The end colour is ClickedBackColor blended with the
        /// active list background through AlphaBlendColor with 100, filled top to bottom across the
        /// control bounds.
        /// </summary>
        private void PaintBackgroudGradient(object o, FluidPaintEventArgs e)
        {
            if (ParentBox.ClickedItemIndex == ItemIndex)
            {
                Rectangle r = e.ControlBounds;
                Color endcolor = ClickedBackColor.AlphaBlendColor(Skin.Current.GetColor(SkinColor.InventoryListBackColorActive), 100);
                e.Graphics.GradientFill(r, ClickedBackColor, endcolor, GdiExt.FillDirection.Vertical);
            }
        }

        /// <summary>
        /// Both helpers set all four buttons at once, and OnItemUpdate may hide some of them again
        /// afterwards.
        /// </summary>
        public void AttachButtons()
        {
            _button4.Visible = _button3.Visible = _buttonPayment.Visible = _buttonVehicle.Visible = true;
        }

        public void DetachButtons()
        {
            _button4.Visible = _button3.Visible = _buttonPayment.Visible = _buttonVehicle.Visible = false;
        }

        #endregion
    }
}
