using System.Xml;

namespace Cybelor.EvraRen.Printing
{
    /// <summary>
    /// Renders a print template into a <see cref="PrintFile"/> for a text (line) printer: the text as the
    /// template spells it, control codes included, with the signature image between.
    /// </summary>
    public class TextPrintCore : PrintCore
    {
        public TextPrintCore(XmlDocument layout, string outputPath, string imagesPath)
            : base(layout, outputPath, imagesPath)
        {
        }

        public void SaveAs(string fileName)
        {
            Output.Save(GetOutputPath(fileName));
        }
    }
}
