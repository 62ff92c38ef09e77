/*
 * A property bag with no logic that pairs a notice's ID, number and location with an XML string
 * and image bytes.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO {
	public class NoticePrintImageDataXO {

		public string XmlData {
			get;
			set;
		}


		public Guid NoticeID {
			get;
			set;
		}

		public string NoticeNum {
			get;
			set;
		}

		public Guid LocationID {
			get;
			set;
		}

		public byte[] Image {
			get;
			set; 
		}
	}
}
