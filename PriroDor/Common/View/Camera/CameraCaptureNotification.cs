/*
 * Defines a notification that carries only its name, Camera_Capture, and no body.
 */
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.View.Camera
{
    public class CameraCaptureNotification : Notification
    {
        // Notification names
        public const string NAME = "Camera_Capture";

        /// <summary>
        /// Constructor
        /// </summary>
        public CameraCaptureNotification()
        : base(NAME)
        {
        }
    }
}
