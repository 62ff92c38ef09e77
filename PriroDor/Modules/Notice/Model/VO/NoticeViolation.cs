/*
 * Describes a violation chosen for a notice and turns it into notice items. ToString returns Name,
 * so anything that formats the object as text shows the violation name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO {
	 public class NoticeViolation {

		  public string Name { get; set; }
		  public Guid? ViolationId { get; set; }
		  public Guid? ViolationSchemeID { get; set; }
		  public decimal? IssueAmount { get; set; }
		  public XmlElement XNoticeInfo { get; set; }
		  public String NoticePrintTemplateID { get; set; }

		  /// <summary>
		  /// Returns a new list with exactly one header entry. Its key is Name, its value is
		  /// ViolationId (possibly null), and it is flagged IsViolation. IssueAmount, XNoticeInfo
		  /// and the template ID are not carried over.
		  /// </summary>
		  public IList<NoticeItem> ToNoticeItems() {
				List<NoticeItem> data = new List<NoticeItem>();

				NoticeItemHeader header = new NoticeItemHeader() {
					 Key = Name,
					 Value = ViolationId,
					 IsViolation = true
				};
				data.Add(header);

				return data;
		  }

		  public override string ToString() {
				return Name;
		  }

	 }
}
