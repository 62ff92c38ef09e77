/*
 * Describes a single-line key input screen for the shell: which keypad and target to use, the
 * length limit, validation by regex or delegate, and the submit or cancel callbacks with a caller
 * State object. By default the screen removes itself and hides the space key.
 */
using System;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellShowKeyInputNotification: Notification, IKeyInputConfiguration
    {
        public new const string NAME = "Shell/Show_Key_Input";

        public ShellShowKeyInputNotification() : base(NAME)
        {
            RemoveSelf = true;
            ShowSpaceButton = false;
        }

        /// <summary>
        /// False unless set after construction.
        /// </summary>
        public bool ShowSpaceButton { get; set; }

        public InputType InputType { get; set; }

        public AKeyInput KeyInput { get; set; }

        public Cybelor.EvraRen.FluidUI.Controls.Interfaces.IKeyInputEnabled Target { get; set; }

        /// <summary>
        /// Left at 0 unless the caller sets it.
        /// </summary>
        public int MaxLength { get; set; }

        public string ScreenTitle { get; set; }

        public string SubmitNotificationName { get; set; }

        public Regex ValidationRegex { get; set; }

        public Action<object, ValidateEventArgs> ValidationDelegate { get; set; }

        public Action<string, object> SubmitDelegate { get; set; }

        public Action CancelDelegate { get; set; }

        public object State { get; set; }

        /// <summary>
        /// Set to true in the constructor.
        /// </summary>
        public bool RemoveSelf { get; set; }
    }
}
