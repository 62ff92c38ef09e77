/*
 * Describes a multiline key input screen for the shell, with the same target, validation,
 * submit/cancel and State members as the single-line form. MaxChars starts at Int32.MaxValue, so
 * there is effectively no limit until the caller lowers it, and RemoveSelf starts at true.
 */
using System;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellShowMultilineKeyInputNotification : Notification, IMultilineKeyInputConfiguration
    {
        public new const string NAME = "Shell/Show_Multiline_Key_Input";

        public ShellShowMultilineKeyInputNotification() : base(NAME)
        {
            RemoveSelf = true;
            MaxChars = Int32.MaxValue;
        }

        public Cybelor.EvraRen.FluidUI.Controls.Interfaces.IKeyInputEnabled Target { get; set; }

        public string ScreenTitle { get; set; }

        public string SubmitNotificationName { get; set; }

        public Regex ValidationRegex { get; set; }

        public Action<object, ValidateEventArgs> ValidationDelegate { get; set; }

        public Action<string, object> SubmitDelegate { get; set; }

        public Action CancelDelegate { get; set; }

        public object State { get; set; }

        public bool RemoveSelf { get; set; }

        /// <summary>
        /// Defaults to Int32.MaxValue.
        /// </summary>
        public int MaxChars { get; set; }
    }
}
