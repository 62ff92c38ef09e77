/*
 * Holds one image belonging to a notice: its raw bytes, name and metadata, linked to the notice
 * through NoticeID and stamped with row times. NoticeImageID is nullable, so an instance can exist
 * before it has one.
 */
using System;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common.Model;
using Cybelor.PriroDor.Mobile.Common.Model.Proxy;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO {
	 public class NoticeImage {
		  public NoticeImage() { }

		  public Guid? NoticeImageID { get; set; }
		  public DateTime RowCreated { get; set; }
		  public DateTime RowModified { get; set; }
		  public Guid NoticeID { get; set; }
		  public string ImageName { get; set; }
		  public byte[] ImageData { get; set; }
		  public ImageMetadata Metadata { get; set; }
	 }
}
