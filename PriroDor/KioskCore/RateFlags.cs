/*
 * Bit values for Rate.Flags; LotOpen (zero), Reserved and Closed also serve as the lot status that
 * CheckForLotFlags returns.
 */
namespace KioskCore
{
    public class RateFlags
    {
        public const uint LotOpen = 0;
        public const uint Override = 0x01;
        public const uint Reserved = 0x02;
        public const uint Closed = 0x04;
        public const uint StallReservered = 0x08;
        public const uint AllowPrePay = 0x10;
        public const uint Repeatable = 0x20;
        public const uint Stop = 0x40;
        public const uint AllStalls = 0x4000;
        public const uint Remove = 0x8000;
    }
}
