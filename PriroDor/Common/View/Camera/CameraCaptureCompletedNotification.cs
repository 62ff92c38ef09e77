using Cybelor.EvraRen.MVC.Patterns;
using Cybelor.PriroDor.Mobile.Common.Model;

namespace Cybelor.PriroDor.Mobile.Common.View.Camera
{
    /// <summary>
    /// The body is an anonymous object, and the getters read it back by property name, so these
    /// names must match the keys used below.
    /// </summary>
    public class CameraCaptureCompletedNotification : Notification
    {
        // Notification names
        public const string NAME = "Camera_Capture_Completed";

        // Message properties
        // Bool Success
        // String ImagePath
        // ImageMetadata Metadata (optional)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="success"></param>
        /// <param name="imagePath"></param>
        /// <param name="metadata"></param>
        public CameraCaptureCompletedNotification(bool success, string imagePath, ImageMetadata metadata)
        : base(NAME, new { Success=success, ImagePath=imagePath, Metadata=metadata })
        {
        }

        /// <summary>
        /// Constructor overload
        /// </summary>
        /// <param name="success"></param>
        /// <param name="imagePath"></param>
        public CameraCaptureCompletedNotification(bool success, string imagePath)
        : this(success, imagePath, null)
        {
        }

        /// <summary>
        /// Constructor overload
        /// </summary>
        /// <param name="success"></param>
        public CameraCaptureCompletedNotification(bool success)
        : this(success, null, null)
        {
        }

        /// <summary>
        /// True if the capture was successful
        /// </summary>
        public bool Success
        {
            // The keys "Success", "ImagePath" and "Metadata" must match the anonymous-object
            // property names in the first constructor.
            get { return (bool)base["Success"]; }
        }

        /// <summary>
        /// Path where image was saved
        /// </summary>
        public string ImagePath
        {
            // This is null when the notification was built with the success flag only.
            get { return (string)base["ImagePath"]; }
        }

        /// <summary>
        /// Image Metadata gathered during the image capture process
        /// </summary>
        public ImageMetadata Metadata
        {
            // This is null unless the three-argument constructor was given metadata.
            get { return (ImageMetadata)base["Metadata"]; }
        }
    }
}
