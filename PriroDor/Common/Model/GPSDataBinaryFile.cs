/*
 * Binary file type for GPS records, UTF-16 encoded and not delimited. The caller supplies the data
 * class type, such as GPSDataDC.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Common.Model
{
  [EncodingType(EncodingTypeAttribute.SupportedTypes.UTF16)]
  [BinaryFile(1, IsDelimited = false)]
  public class GPSDataBinaryFile : BinaryFile
  {
    public GPSDataBinaryFile(string pathName, Type dataClassType) 
      : base(pathName, dataClassType)
    {
    }
}
}
