using System;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{

    public class CardProcessRequest
    {
        public decimal Amount { get; set; }
        public CardProcessRequestTypes Type { get; set; }
        public string Appdata { get; set; }
        public string Kioskid { get; set; }

        public string Merchantid { get; set; }
        public decimal Baserate { get; set; }
        public decimal Fee1 { get; set; }
        public decimal Fee2 { get; set; }
        public decimal Fee3 { get; set; }

        #region fields for spark api
        public string CardNumber { get; set; }
        public string ExpDate { get; set; }
        public int Stall { get; set; }
        public string UserString { get; set; }
        public string Flags { get; set; }
        
        public uint UserInt { get; set; }
        public DateTime Endtime { get; set; }
        public ushort Zone { get; set; }
        public string Mtransid { get; set; }
        #endregion

        public Guid? Key { get; set; }
    }

#if false
    public enum CardProcessRequestTypes
    {
        luflow
    }
#endif

    public class CardProcessResponse
    {
        public string AuthCode { get; set; }
        public CardProcessStatus Status { get; set; }
        public string Approval { get; set; }
        public string StatusMessage { get; set; }
    }

    public enum CardProcessStatus
    {
        OK,
        DECLINED,
        ERROR,
        TIMEOUT,
        CANCELED
    }

    public class VInventoryEditData
    {
        public ParkingLib.Stalls.StallNumber Stall;
        public bool Dirty;
        public string PrimaryTag;
        public string SecondaryTag;
    }

}
