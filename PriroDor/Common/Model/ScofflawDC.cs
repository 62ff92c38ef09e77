/*
 * Declares a managed data record: a primary tag of at most 20 characters stored as text, a notice
 * count, an amount owed and an action ID, each marked with DataField.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
     [DataClass(IsManaged = true)]
     public class ScofflawDC : DataClass
     {
          [DataField("PrimaryTag", Length = 20), EncodingType(EncodingTypeAttribute.SupportedTypes.Text)]
          public string PrimaryTag { get; set; }
          [DataField]
          public int TotalNotices { get; set; }
          [DataField]
          public decimal TotalAmountOwed { get; set; }
          [DataField]
          public Guid ActionID { get; set; }
     }
}
