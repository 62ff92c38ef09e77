/*
 * A property bag with no logic that pairs a notice's ID, number and location with a byte array; it
 * has no XML field.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO {
	public class NoticePrintImageXO {

		public byte[] Data {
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
	}
}
