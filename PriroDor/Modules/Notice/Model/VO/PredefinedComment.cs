/*
 * Builds a predefined comment from an XML element and exposes it as a display item. The text shown
 * is Tag, and the value carried is Comment.
 */
using System;
using System.Xml;
using Cybelor.EvraRen.Utility;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.View.Input;

namespace Cybelor.PriroDor.Mobile.Modules.Notice.Model.VO {
	 public class PredefinedComment : IDisplayItem {
		  public Guid? PredefinedCommentID;
				public Guid? ViolationSchemeID;
				public string Tag;
				public string Comment;
				public DateTime? RowCreated;
				public DateTime? RowModified;
				public int RowStatus;

		  /// <summary>
		  /// When SafeGet yields null or empty, the ID fields become null, the dates default to the
		  /// current UTC time and RowStatus defaults to 0. A non-empty value that is not a valid
		  /// GUID, date or integer throws from new Guid, DateTime.Parse or Convert.ToInt32.
		  /// DateTime.Parse reads dates using the current culture.
		  /// </summary>
		  public PredefinedComment(XmlElement xComment) {
				PredefinedCommentID = String.IsNullOrEmpty(XmlHelper.SafeGet(xComment, "PredefinedCommentID")) ? (Guid?)null : new Guid(XmlHelper.SafeGet(xComment, "PredefinedCommentID"));
				RowCreated = !String.IsNullOrEmpty(XmlHelper.SafeGet(xComment, "RowCreated")) ? DateTime.Parse(XmlHelper.SafeGet(xComment, "RowCreated")) : DateTime.UtcNow;
				RowModified = !String.IsNullOrEmpty(XmlHelper.SafeGet(xComment, "RowModified")) ? DateTime.Parse(XmlHelper.SafeGet(xComment, "RowModified")) : DateTime.UtcNow;
				RowStatus = !String.IsNullOrEmpty(XmlHelper.SafeGet(xComment, "RowStatus")) ? Convert.ToInt32(XmlHelper.SafeGet(xComment, "RowStatus")) : 0;
				Tag = XmlHelper.SafeGet(xComment, "Tag");
				Comment = XmlHelper.SafeGet(xComment, "Comment");
				ViolationSchemeID = String.IsNullOrEmpty(XmlHelper.SafeGet(xComment, "ViolationSchemeID")) ? (Guid?)null : new Guid(XmlHelper.SafeGet(xComment, "ViolationSchemeID"));
		  }

		  #region IDisplayItem Members
		  public object Value {
				get { return Comment; }
				// The cast accepts a string or null; any other type throws InvalidCastException.
				set { Comment = (string)value; }
		  }

		  public string DisplayValue {
				get { return Tag; }
				// The value is discarded, so the displayed text can only change through the Tag
				// field.
				set { }
		  }
		  #endregion
	 }
}
