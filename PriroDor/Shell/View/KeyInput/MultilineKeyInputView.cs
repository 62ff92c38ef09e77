/*
 * Shows a full-screen multiline text entry: a header panel holding a multiline text box sits above
 * an on-screen key pad whose key events edit that text box. Entering a value (by the Enter button
 * or an external call to OnEnterClick) checks the configured regex first and then the configured
 * delegate. If both pass it raises Submit, and if either fails it shows the error panel. The view
 * also pages the text box within its scrollable height and reports through ShowScrollButtons when
 * the content is taller than the box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.Controls.Buttons;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Classes;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.View.Input;

namespace Cybelor.PriroDor.Mobile.Shell.View.KeyInput
{
    internal class MultilineKeyInputView : MicroFormView, IPagingListView
    {
        protected const int LetterWidth = 5;


        public MultilineTextBox InputText;
        public FluidButton ButtonEnter;
        protected ErrorPanel ErrorPanel;
        public FluidPanel TopPanel;
        protected AKeyInput KeyInput;
        public KeyPad AlphaNumericInput;
        /// <summary>
        /// Scaled by the skin factor; the header panel is laid out at twice this height.
        /// </summary>
        public int ItemHeight = 25 * Skin.ScreenScaleFactor;
        public int Padding = 1;

        /// <summary>
        /// Must hold a FluidTextBox before the view is shown, because OnShowing casts it and reads
        /// its Text.
        /// </summary>
        public object Sender { get; set; }

        /// <summary>
        /// Must be set before validation runs, because OnValidate dereferences it without a null
        /// check.
        /// </summary>
        internal IMultilineKeyInputConfiguration Configuration { get; set; }

        /// <summary>
        /// Removes the previous key input control first, so the view holds at most one of them.
        /// </summary>
        public void SetInput(AKeyInput input)
        {
            if (KeyInput != null)
                Controls.Remove(KeyInput);

            KeyInput = input;
            Controls.Add(KeyInput);
        }


        public override bool OnClick(PointEventArgs p)
        {
            HideError();
            return base.OnClick(p);
        }

        public void HideError()
        {
            if (ErrorPanel != null && ErrorPanel.Visible)
            {
                ErrorPanel.Close();
            }
        }

        protected override void InitControl()
        {
            if (Bounds.IsEmpty)
            {
                // The default bounds must be in place before base initialisation runs.
                Bounds = Skin.Current.DefaultViewBounds;
            }

            base.InitControl();

            Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

            BackColor = Skin.Current.GetColor(SkinColor.ViewBackground);
            AlphaNumericInput = new KeyPad
                {
                    ShowSpaceButton = true,
                };
            AlphaNumericInput.BackspaceClick += BackspaceClick;
            AlphaNumericInput.InsertChar += InsertChar;
            SetInput(AlphaNumericInput);

            // ResetControlsSize replaces these bounds with full width and 2 × ItemHeight whenever
            // the view's size changes.
            TopPanel = new FluidPanel(0, 0, 150, 50 * Skin.ScreenScaleFactor)
                {
                    BackColor = Skin.Current.GetColor(SkinColor.HeaderBackground),
                    Anchor = AnchorStyles.Left | AnchorStyles.Right,
                    EnableDoubleBuffer = true
                };
            // The box is inset by Padding on each side; with Padding 1 and a 150-wide panel it is
            // 148 wide.
            InputText = new MultilineTextBox("", Padding, Padding, TopPanel.Width - 2 * Padding, TopPanel.Height - 2 * Padding)
                            {
                                BackColor = Skin.Current.GetColor(SkinColor.InputBackground),
                                ForeColor = Skin.Current.GetColor(SkinColor.InputTextColor),
                                Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top,
                            };
            InputText.SetFont(Skin.Current.GetFont(SkinFont.InputText));
            // Each change in text height re-checks whether scroll buttons are needed.
            InputText.TextHeightChanged += CheckInputHeight;


            ErrorPanel = new ErrorPanel{Visible = false};

            ButtonEnter = new ShinyButton("Enter", Padding - 40, Padding, 40, ItemHeight)
                              {
                                  BackColor = Color.Green,
                                  ForeColor = Color.White,
                                  Font = Skin.Current.GetFont(SkinFont.SmallBoldFont),
                                  Anchor = AnchorStyles.Right | AnchorStyles.Top,
                              };
            ButtonEnter.Click += OnEnterClick;

            TopPanel.Controls.Add(InputText);
            
            Controls.Add(TopPanel);
        }

        /// <summary>
        /// Reports true when the text's DisplayHeight exceeds the box's visible Height; does
        /// nothing when there are no subscribers.
        /// </summary>
        public void CheckInputHeight()
        {
            if (ShowScrollButtons != null)
            {
                ShowScrollButtons(this, InputText.Height < InputText.DisplayHeight);
            }
        }

        protected override void OnSizeChanged(Size oldSize, Size newSize)
        {
            base.OnSizeChanged(oldSize, newSize);

            ResetControlsSize();
        }

        /// <summary>
        /// Example: with Height 320 and ItemHeight 25, the header spans y 0–50 and the key pad
        /// fills y 50–320. The key pad is placed only when the header exists, because its top is
        /// the header's bottom.
        /// </summary>
        protected virtual void ResetControlsSize()
        {
            if (TopPanel != null)
            {
                TopPanel.Bounds = new Rectangle(0, 0, Width, 2 * ItemHeight);
                if (KeyInput != null)
                {
                    KeyInput.Bounds = new Rectangle(0, TopPanel.Bottom, Width, Height - TopPanel.Bottom);
                }
            }

            if (ErrorPanel != null)
            {
                // Keeps the error panel pinned to the bottom edge at its own height.
                ErrorPanel.Bounds = new Rectangle(0, Height - ErrorPanel.Height, Width, ErrorPanel.Height);
            }
        }

        protected override void OnShowing()
        {
            base.OnShowing();

            InputText.Text = ((FluidTextBox)Sender).Text;
        }

        public override void Focus()
        {
            base.Focus();

            InputText.Focus();
        }

        private void BackspaceClick(object sender, EventArgs args)
        {
            InputText.BackspaceClick();
        }

        private void InsertChar(object sender, KeyPressEventArgs args)
        {
            InputText.InsertChar(args.KeyChar);
        }

        private void OnValidate(ValidateEventArgs e)
        {
            if (Configuration.ValidationRegex != null)
            {
                // A null value is matched as the empty string; a failed match returns early, so
                // the delegate is not consulted.
                if (!Configuration.ValidationRegex.IsMatch(e.Value == null? "" : ((MultilineTextBox)e.Value).Text))
                {
                    e.IsValid = false;
                    e.Message = "Invalid Entry";
                    return;
                }
            }

            // The delegate receives the configured State and may mark the arguments invalid and
            // set their Message.
            if (Configuration.ValidationDelegate != null)
                Configuration.ValidationDelegate(Configuration.State, e);
        }

        public event EventHandler EnterClick;

        public void OnEnterClick(object sender, EventArgs e)
        {
            // EnterClick fires before validation, whatever the outcome.
            if (EnterClick != null)
            {
                EnterClick(sender, e);
            }

            ValidateEventArgs validateEventArg = new ValidateEventArgs(InputText);
            OnValidate(validateEventArg);
            if (validateEventArg.IsValid)
            {
                SubmitEventArgs item = new SubmitEventArgs(InputText.Text);
                OnSubmit(item);

                // Submit handlers decide closing by setting Close on the arguments.
                if (item.Close)
                {
                    Close(ShowTransition.Slide);
                }
            }
            else
            {
                // Made visible before the message is set and the slide-in starts.
                ErrorPanel.Visible = true;
                ErrorPanel.ErrorMessages = validateEventArg.Message;
                ErrorPanel.Show(ShowTransition.Slide);
            }
        }

        public override void Dispose()
        {
            if (ErrorPanel != null)
            {
                ErrorPanel.Dispose();
                // Cleared so that HideError and ResetControlsSize skip the disposed panel.
                ErrorPanel = null;
            }

            base.Dispose();
        }

        public event EventHandler<SubmitEventArgs> Submit;

        private void OnSubmit(SubmitEventArgs e)
        {
            if (Submit != null)
            {
                Submit(this, e);
            }
        }

        /// <summary>
        /// Clamps a scroll offset to the range 0 through DisplayHeight minus Height divided by the
        /// vertical scale, with the upper bound floored at 0. Example: DisplayHeight 300, Height
        /// 100, scale 1 gives a maximum of 200, so 250 becomes 200 and −30 becomes 0.
        /// </summary>
        private int EnsureListTopOffset(int value)
        {
            if (value < 0)
            {
                value = 0;
            }
            else
            {
                int displayHeight = Math.Max(InputText.DisplayHeight - (int)(InputText.Height / InputText.ScaleFactor.Height), 0);
                if (value > displayHeight)
                {
                    value = displayHeight;
                }
            }

            return value;
        }

        public void PageUp()
        {
            // Scrolls back by one visible height, clamped, and animated with the skin's scroll
            // delay.
            int num = EnsureListTopOffset(InputText.TopOffset - InputText.Height);
            InputText.AnimateTopOffset(num, Skin.Current.ScrollDelay, AnimationMode.EaseOut);
        }

        public void PageDown()
        {
            int num = EnsureListTopOffset(InputText.TopOffset + InputText.Height);
            InputText.AnimateTopOffset(num, Skin.Current.ScrollDelay, AnimationMode.EaseOut);
        }

        /// <summary>
        /// The arguments are this view and whether the content overflows the text box.
        /// </summary>
        public event Action<object, bool> ShowScrollButtons;
    }
}
