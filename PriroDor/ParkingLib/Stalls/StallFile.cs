/*
 * Non-delimited, raw-encoded binary file for stall data; the constructor hands the file name and
 * record type to the base class.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace ParkingLib.Stalls
{
    [BinaryFile(2, IsDelimited = false)]
    [EncodingType(EncodingTypeAttribute.SupportedTypes.Raw)]
    public class StallFile : BinaryFile
    {
        #region Constructors
        public StallFile(string fileName, Type dataClassType)
            : base(fileName, dataClassType)
        { }
        #endregion
    }
}
