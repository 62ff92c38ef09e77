/*
 * Row template for the read-only inventory list. Each InventoryPackage is shown as primary tag,
 * secondary tag, currency amount and stall labels. An expiry line and a Notice button appear only
 * on the row whose index equals the parent box's clicked index. Text color follows the inventory
 * state, and the clicked row gets an active color and a vertical gradient background. Controls get
 * starting geometry from the width in InitControl and are laid out again by AlignButtons and
 * AlignLabels whenever the width changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Cybelor.EvraRen.CustomUI.Controls.Buttons;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    public class ReadOnlyInventoryTemplate : AInventoryTemplate
    {
        private FluidButton _buttonNotice;
        private FluidLabel _labelPlate;
        private FluidLabel _labelPermit;
        private FluidLabel _labelPayment;
        private FluidLabel _labelExp;
        private FluidLabel _labelStall;
        private FluidLabel _labelExpTitle;

        public string StallText
        {
            get { return _labelStall.Text; }
            set { _labelStall.Text = value; }
        }

        public string PaymentText
        {
            get { return _labelPayment.Text; }
            set { _labelPayment.Text = value; }
        }

        public string PlateText
        {
            get { return _labelPlate.Text; }
            set { _labelPlate.Text = value; }
        }

        public string ExpirationDateTimeText
        {
            get { return _labelExp.Text; }
            set { _labelExp.Text = value; }
        }


        public Color ClickedForeColor;
        public bool NoStallMode;
        /// <summary>
        /// Start color of the clicked-row gradient drawn by PaintBackgroudGradient.
        /// </summary>
        public Color ClickedBackColor = Skin.Current.GetColor(SkinColor.ActiveInventoryItem);
        public Color ButtonsBorderColor = Color.Black;
        /// <summary>
        /// Fraction of the width that InitLabels uses to place the first two labels; AlignLabels
        /// replaces that layout with thirds of the width.
        /// </summary>
        public float CostOffsetPercent = 0.4f;
        /// <summary>
        /// Starting width of the payment, stall and expiry labels, scaled by the screen factor.
        /// </summary>
        public int SerialOffset = 100 * Skin.ScreenScaleFactor;
        public int LetterWidth = 8;

        /// <summary>
        /// Left margin of the plate label, not scaled.
        /// </summary>
        private const int _paddingLeft = 5;

        /// <summary>
        /// Read at construction and scaled by Skin.ScreenScaleFactor; with a factor of 2 the label
        /// height is 40 and the button is 110 by 96.
        /// </summary>
        readonly int _labelHeight = 20 * Skin.ScreenScaleFactor;
        readonly Color _buttonForeColor = Skin.Current.GetColor(SkinColor.InventoryNoticeButtonForeColor);
        readonly int _paddingTop = 2 * Skin.ScreenScaleFactor;
        readonly int _imageTop = 30 * Skin.ScreenScaleFactor;
        readonly int _buttonHeight = 48 * Skin.ScreenScaleFactor;
        readonly int _buttonWidth = 55 * Skin.ScreenScaleFactor;

        /// <summary>
        /// The font is set before InitButtons so the Notice button copies it, and both init methods
        /// read Width for their starting positions.
        /// </summary>
        protected override void InitControl()
        {
            base.InitControl();
            PaintBackground += PaintBackgroudGradient;
            Font = Skin.Current.GetFont(SkinFont.InventoryRows);
            Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            InitButtons();
            InitLabels();
        }

        /// <summary>
        /// Buttons are toggled for every value, even one that is not an InventoryPackage, while
        /// colors and texts change only for packages.
        /// </summary>
        protected override void OnItemUpdate(object value)
        {
            if (ItemIndex == ParentBox.ClickedItemIndex)
            {
                AttachButtons();
            }
            else
            {
                DetachButtons();
            }

            var item = value as InventoryPackage;
            if (item != null)
            {
                // The clicked row always takes the active color, which overrides the state colors
                // below.
                if ((ItemIndex == ParentBox.ClickedItemIndex))
                {
                    ForeColor = Skin.Current.GetColor(SkinColor.InventoryActiveItemDefault);
                }
                else
                {
                    // The checks run in order and the first match wins; e.g. an expired row with a
                    // secondary tag shows the expired color, not the secondary-tag color.
                    try
                    {
                        if (item.Inventory == null)
                        {
                            ForeColor = Color.Empty;
                        }
                        else if (item.Inventory.TotalAmount == 0 &&
                       string.IsNullOrEmpty(item.Inventory.PrimaryTag) &&
                       string.IsNullOrEmpty(item.Inventory.SecondaryTag))
                        {
                            // Zero amount and no tags marks a cashier line, the same test the
                            // mediator uses for notice clicks.
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryCashierLine);
                        }
                        else if (DateTime.Now >= item.Inventory.EndTime)
                        {
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryExpiredHightlightColor);
                        }
                        else if (!string.IsNullOrEmpty(item.Inventory.SecondaryTag))
                        {
                            ForeColor = Skin.Current.GetColor(SkinColor.LostTicketModeHighlightColor);
                        }
                        else if (DateTime.Now >= item.Inventory.EndTime.Subtract(new TimeSpan(0, 30, 0)))
                        {
                            // Reached only before expiry; with EndTime 10:00 this color applies
                            // from 9:30 up to 10:00.
                            ForeColor = Skin.Current.GetColor(SkinColor.InventoryAlmostExpiredHightlightColor);
                        }
                        else 
                        {
                            ForeColor = Color.Empty;
                        }
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // Any ArgumentOutOfRangeException in these checks, such as subtracting
                        // thirty minutes from a minimal EndTime, falls back to the default color.
                        ForeColor = Color.Empty;
                    }   
                }

                if (ItemIndex == ParentBox.ClickedItemIndex)
                {
                    // With a null Inventory on the clicked row, the expiry labels keep their
                    // earlier visibility and text.
                    if (item.Inventory != null)
                    {
                        _labelExp.Visible = true;
                        _labelExpTitle.Visible = true;
                        // InvariantCulture keeps the expiry format the same on every device
                        // locale.
                        _labelExp.Text = item.Inventory.EndTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    _labelExp.Visible = false;
                    _labelExpTitle.Visible = false;
                }

                // With a null Inventory the four labels keep the text they already held.
                if (item.Inventory != null)
                {
                    PlateText = item.Inventory.PrimaryTag;
                    StallText = item.Inventory.Stall;
                    // "C" formats with the current culture's currency symbol and decimals.
                    PaymentText = item.Inventory.TotalAmount.ToString("C");
                    _labelPermit.Text = item.Inventory.SecondaryTag;
                }

            }
        }

        /// <summary>
        /// Only width changes trigger a new layout; height-only changes keep positions.
        /// </summary>
        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);
            if (newSize.Width != oldSize.Width)
            {
                AlignButtons();
                AlignLabels(newSize.Width);
            }
        }

        void InitButtons()
        {
            // At scale 1 the text is offset 48 - 35 = 13 pixels down and the image 6 pixels up
            // inside the button.
            Point textOffset = new Point(0, (_buttonHeight - (35 * Skin.ScreenScaleFactor)));
            Point imageOffset = new Point(0, -(6 * Skin.ScreenScaleFactor));
            // Spacing for four button widths and five gaps; at width 480 and scale 1 it is (480 -
            // 220) / 5 = 52, and it is negative below four button widths.
            int space = (Width - (_buttonWidth * 4)) / 5;

            _buttonNotice = new AdvancedButton("Notice",
                space, _imageTop, _buttonWidth, _buttonHeight)
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                BackColor = Skin.Current.GetColor(SkinColor.ButtonBackground),
                ForeColor = _buttonForeColor,
                BorderColor = ButtonsBorderColor,
                LineAlignment = StringAlignment.Center,
                TextOffset = textOffset,
                ImageOffset = imageOffset,
                ImageScaling = new SizeF(Skin.ScreenScaleFactor, Skin.ScreenScaleFactor),
                Image = Skin.Current.GetImage("notice.png"),
                Font = Font,
                Command = CommonNotifications.INVENTORY_NOTICE_CLICKED
            };
            _buttonNotice.Click += OnButtonClick;
            // Hidden right away; OnItemUpdate shows it only on the clicked row.
            DetachButtons();

            Controls.Add(_buttonNotice);
        }

        void InitLabels()
        {
            // Starting geometry only; AlignLabels overwrites every label's bounds on the first
            // width change.
            _labelPlate = new FluidLabel("",
                _paddingLeft, _paddingTop, (int)((1-CostOffsetPercent) * Width), _labelHeight)
            {
                Anchor = AnchorStyles.None
            };

            _labelPermit = new FluidLabel("",
                (int)(Width * CostOffsetPercent), _paddingTop, (int)((SerialOffset - CostOffsetPercent) * Width), _labelHeight)
            {
                Anchor = AnchorStyles.None
            };

            _labelPayment = new FluidLabel("",
                Width - SerialOffset, _paddingTop, SerialOffset, _labelHeight)
            {
                Anchor = AnchorStyles.None
            };

            _labelStall = new FluidLabel("",
                Width/2, _paddingTop+_labelHeight, SerialOffset, _labelHeight)
            {
                Anchor = AnchorStyles.None
            };

            _labelExp = new FluidLabel("",
                Width/2 + SerialOffset+5, _paddingTop + _labelHeight, SerialOffset, _labelHeight)
            {
                Anchor = AnchorStyles.None
            };

            _labelExpTitle = new FluidLabel("Expires on:",
                Width / 2 + SerialOffset + 5, _paddingTop + _labelHeight, SerialOffset, _labelHeight)
            {
                Anchor = AnchorStyles.None
            };

            Controls.Add(_labelPlate);
            Controls.Add(_labelPayment);
            Controls.Add(_labelPermit);
            Controls.Add(_labelStall);
            Controls.Add(_labelExpTitle);
            Controls.Add(_labelExp);
        }

        void AlignButtons()
        {
            // Same formula as InitButtons, recomputed from the current width.
            int space = (Width - (_buttonWidth * 4)) / 5;
            _buttonNotice.Left = space;
        }

        /// <summary>
        /// Splits the width into thirds. At width 480 and scale 1, plate sits at 5 (width 160),
        /// permit at 160 (145), payment at 305 (120) and stall at 395 (120). The expiry title
        /// starts at 160 on y 26 and its value on y 46.
        /// </summary>
        void AlignLabels(int newWidth)
        {
            _labelPlate.Bounds = new Rectangle(_paddingLeft, _paddingTop,  newWidth/3, _labelHeight);
            _labelPermit.Bounds = new Rectangle(newWidth/3, _paddingTop, newWidth/3 - 15, _labelHeight);
            _labelPayment.Bounds = new Rectangle(newWidth*2/3 - 15, _paddingTop, newWidth / 4, _labelHeight);          
            _labelStall.Bounds = new Rectangle(newWidth*5/6 - 5, _paddingTop, newWidth/4, _labelHeight);
            _labelExp.Bounds = new Rectangle(newWidth/3, 2*_labelHeight + 3*_paddingTop, newWidth, _labelHeight);
            _labelExpTitle.Bounds = new Rectangle(newWidth / 3, _labelHeight + 3 * _paddingTop, newWidth, _labelHeight);

        }

        /// <summary>
        /// Draws only on the clicked row, a vertical fill from ClickedBackColor to that color
        /// alpha-blended with the skin's gradient back color at level 100.
        /// </summary>
        void PaintBackgroudGradient(object o, FluidPaintEventArgs e)
        {
            if (ParentBox.ClickedItemIndex == ItemIndex)
            {
                var bounds = e.ControlBounds;
                var endColor = Cybelor.EvraRen.FluidUI.Drawing.GdiPlus.ColorConverter.AlphaBlendColor(ClickedBackColor, Skin.Current.GetColor(SkinColor.InventoryGradientBackColor), 100);
                GdiExt.GradientFill(e.Graphics, bounds, ClickedBackColor, endColor, GdiExt.FillDirection.Vertical);
            }
        }

        /// <summary>
        /// The Notice button is the only button, so attaching and detaching just toggle its
        /// visibility.
        /// </summary>
        public void AttachButtons()
        {
            _buttonNotice.Visible = true;
        }

        public void DetachButtons()
        {
            _buttonNotice.Visible = false;
        }
    }
}
