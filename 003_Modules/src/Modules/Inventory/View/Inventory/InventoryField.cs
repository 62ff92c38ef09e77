namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    using System.Drawing;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;

    using Cybelor.PriroDor.Mobile.Common.Constants;
    using Cybelor.PriroDor.Mobile.Common.View.LeftList;
    using Cybelor.PriroDor.Mobile.Framework;
    using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
    using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

    using ParkingLib;
    using ParkingLib.Entities;


    public interface IAutoDrawable
    {
        void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle r, System.Drawing.Font font);
    }

    public interface IDynamicListItem
    {
        View GetView(Context context);
    }
}
