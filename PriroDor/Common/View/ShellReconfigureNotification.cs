/*
 * Three types. ShellReconfigureNotification carries changes to shell settings as an array of
 * option/value pairs. ShellConfiguration holds the labels, actions and button shapes that
 * MicroFormMediator.ConfigureShell returns. ShellConfigItem is a single option/value pair. In
 * ShellConfiguration, the Show properties are derived from the other members rather than stored,
 * so setting a label or action directly decides visibility.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    /// <summary>
    /// Used to notify the shell that the Shell Configuration needs to be updated in midstream
    /// </summary>
    public class ShellReconfigureNotification : Notification
    {
        public new const string NAME = "Shell/Reconfigure";

        /// <summary>
        /// No body, so Changes returns null for this form.
        /// </summary>
        public ShellReconfigureNotification()
            : base(NAME)
        {
        }

        /// <summary>
        /// A single change is wrapped in a one-element array so Changes has one shape for every
        /// constructor.
        /// </summary>
        public ShellReconfigureNotification(ShellOption option, object value)
            : base(NAME, new []{new ShellConfigItem(option, value)})
        {
        }

        public ShellReconfigureNotification(params ShellConfigItem[] changes)
            : base(NAME, changes)
        {
        }

        public ShellConfigItem[] Changes
        {
            // The as cast yields null instead of throwing when the body is absent or of another
            // type.
            get { return Body as ShellConfigItem[]; }
        }
    }

    public class ShellConfiguration
    {
        /// <summary>
        /// Because BackButtonLabel defaults to "Back", ShowBackButton is true unless the label is
        /// cleared to null or empty.
        /// </summary>
        public ShellConfiguration()
        {
            MenuContextName = "Default";

            BackButtonLabel = "Back";
            NextButtonShape = Cybelor.EvraRen.FluidUI.Controls.ButtonShape.RoundedRight;

            TitleButtonShape = Cybelor.EvraRen.FluidUI.Controls.ButtonShape.Rectangle;
        }

        public string ScreenTitle { get; set; }
        public string ViewDebugTag { get; set; }

        /// <summary>
        /// Unlike Next, Title and LeftBottom, the back button needs only a label; no action is
        /// required.
        /// </summary>
        public bool ShowBackButton
        {
            get { return !string.IsNullOrEmpty(BackButtonLabel); }
        }
        public string BackButtonLabel { get; set; }
        public System.EventHandler BackButtonAction { get; set; }

        /// <summary>
        /// Both parts are required: a label of "Next" with a null NextButtonAction leaves the
        /// button hidden.
        /// </summary>
        public bool ShowNextButton
        {
            get { return !string.IsNullOrEmpty(NextButtonLabel) && NextButtonAction != null; }
        }
        public string NextButtonLabel { get; set; }
        public Cybelor.EvraRen.FluidUI.Controls.ButtonShape NextButtonShape { get; set; }
        public System.EventHandler NextButtonAction { get; set; }

        public bool ShowTitleButton
        {
            get
            {
                return !string.IsNullOrEmpty(TitleButtonLabel) && TitleButtonAction != null;
            }
        }
        public string TitleButtonLabel { get; set; }
        public Cybelor.EvraRen.FluidUI.Controls.ButtonShape TitleButtonShape { get; set; }
        public System.EventHandler TitleButtonAction { get; set; }

        public bool ShowLeftBottom
        {
            get { return !string.IsNullOrEmpty(LeftBottomLabel) && LeftBottomAction != null; }
        }

        public string LeftBottomLabel { get; set; }
        public System.EventHandler LeftBottomAction { get; set; }

        public string MenuContextName { get; set; }

        public string CenterBottomLabel { get; set; }
        /// <summary>
        /// Decided by the label alone; the tap-and-hold handler does not affect visibility.
        /// </summary>
        public bool ShowCenterBottom
        {
            get { return !string.IsNullOrEmpty(CenterBottomLabel); }
        }
        public System.EventHandler CenterBottomLabelTapNHold { get; set; }
    }

    /// <summary>
    /// Value is untyped, so the receiver must know which type goes with each option.
    /// </summary>
    public class ShellConfigItem
    {
        public ShellConfigItem(ShellOption option, object value)
        {
            Option = option;
            Value = value;
        }

        public ShellOption Option { get; set; }

        public object Value { get; set; }
    }
}
