/*
 * Binary file type for activity records, UTF-16 encoded and not delimited. The caller supplies the
 * data class type, such as ActivityDC.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  [EncodingType(EncodingTypeAttribute.SupportedTypes.UTF16)]
  [BinaryFile(3, IsDelimited = false)]
  public class ActivityFile : BinaryFile
  {
    public ActivityFile(string fileName, Type dataClassType) 
      : base(fileName, dataClassType)
    {
    }
  }
}
