/*
 * Binary file type for scofflaw records; its attributes set a non-delimited layout with byte
 * encoding.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace Cybelor.PriroDor.Mobile.Modules.Parker.Model
    {
    [BinaryFile (9, IsDelimited = false)]
    [EncodingType (EncodingTypeAttribute.SupportedTypes.Bytes)]
    public class ScofflawFile : BinaryFile
        {
        public ScofflawFile (string pathName, Type dataClassType) : base (pathName, dataClassType)
            {
            }
        }
    }
