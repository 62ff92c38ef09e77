namespace PriroDor.Common.View.Camera
{
    using System;
    using System.Windows.Forms;
    using System.Xml;
    using Android.Graphics;

    /// <summary>
    /// ICameraView type file.
    /// </summary>
    public interface ICameraView
    {
        /// <summary>
        /// File Path Property.
        /// </summary>
        /// <value>The file path to be used when writing a full size image.</value>
        string FilePath { get; set; }

        /// <summary>
        /// Directory Property.
        /// </summary>
        /// <value>The directory where the file will be written to..</value>
        string InitialDirectory { get; set; }

        /// <summary>
        /// Get or set the action to respond to the image capture completion.
        /// </summary>
        Action<DialogResult, Bitmap> ImageCaptureComplete { get; set; }

        /// <summary>
        /// Default File Name property.
        /// </summary>
        /// <value>The default name of the file.</value>
        string DefaultFileName { get; set; }

        /// <summary>
        ///  Configuration.
        /// </summary>
        /// <param name="xConfig">X config.</param>
        void Configure(XmlElement xConfig);
    }
}
