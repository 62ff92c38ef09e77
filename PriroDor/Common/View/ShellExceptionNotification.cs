/*
 * A notification that carries the caught exception as its body under the exception name.
 */
using System;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class ShellExceptionNotification : Notification
    {
        new public const string NAME = "Shell/Exception_Occured";

        public ShellExceptionNotification(Exception body) : base(NAME, body)
        {
        }
    }
}
