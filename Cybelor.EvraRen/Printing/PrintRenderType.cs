namespace Cybelor.EvraRen.Printing
{
    /// <summary>
    /// Values of a print template's PrintRenderTypeID.
    /// </summary>
    public static class PrintRenderType
    {
        /// <summary>Rendered by <see cref="ImagePrintCore"/>; any other value by <see cref="TextPrintCore"/>.</summary>
        public const int Image = 1;
    }
}
