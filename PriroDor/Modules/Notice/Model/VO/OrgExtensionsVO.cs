/*
 * Plain settable values for one organisation: a nullable OrgID and the notice numbering fields
 * NoticeNumber, NoticeNumberBookSize and NoticeNumberBookRorderPoint. No logic here reads them.
 */
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO {
	public class OrgExtensionsVO {
		public OrgExtensionsVO() { }

		public int? OrgID { get; set; }
		public long NoticeNumber { get; set; }
		public int NoticeNumberBookSize { get; set; }
		public int NoticeNumberBookRorderPoint { get; set; }
	}
}
