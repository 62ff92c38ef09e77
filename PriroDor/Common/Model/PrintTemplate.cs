/*
 * Plain data holder for a print template: its IDs, owning organization, name, type and render
 * numbers, and its layout as XML text.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
    public class PrintTemplate
    {
        public Guid? PrintTemplateID { get; set; }
        public int OrgID { get; set; }
        public string OrgUnitID { get; set; }
        public string Name { get; set; }
        public int PrintTemplateTypeID { get; set; }
        public string LayoutXML { get; set; }
        public int PrintRenderTypeID { get; set; }
    }
}
