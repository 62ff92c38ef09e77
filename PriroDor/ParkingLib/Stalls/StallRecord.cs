/*
 * One stall's stored record: amount, expiry time and stall number as data fields, plus record
 * metadata.
 */
using System;
using Cybelor.EvraRen.BinaryFile;

namespace ParkingLib.Stalls
{
    public class StallRecord : DataClass
    {
        [DataField]
        public decimal Amount { get; set; }

        [DataField]
        public DateTime Expires { get; set; }

        [DataField]
        public int Number { get; set; }

        [DataField]
        public RecordMetaInfo MetaInfo;
    }
}
