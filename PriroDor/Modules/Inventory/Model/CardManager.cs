namespace Cybelor.PriroDor.Mobile.Modules.Inventory.Model
{
    using System.Drawing;
    using Android.Content;

    using Cybelor.EvraRen.FluidUI.Controls;
    using Cybelor.PriroDor.Mobile.Common.Model.Proxy;
    using Cybelor.PriroDor.Mobile.Common.View.Input;

    using ParkingLib;


#if false
    public enum CardProcessStatus
    {
        Approved,
        Declined,
        Error, 
    }
#endif

    public enum CardProcessRequestTypes
    {
        Sale,
        Authorize,
    }

    public enum PaymentTypes
    {
        Cash = 0,
        Credit = 1,
        Validation = 2,
        Custom1 = 3,
        Custom2 = 4,
        Count = 5, // Size of table, keep always last.
    }
}
