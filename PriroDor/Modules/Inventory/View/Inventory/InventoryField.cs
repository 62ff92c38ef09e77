/*
 * Declares two view contracts: one item paints itself into a rectangle with System.Drawing
 * graphics and a font, and the other builds an Android View from a context.
 */
namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    using System.Drawing;
    using Android.Content;
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;

    using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
    using Cybelor.PriroDor.Mobile.Modules.Inventory.Model.VO;

    using ParkingLib;


    public interface IAutoDrawable
    {
        void Draw(System.Drawing.Graphics g, System.Drawing.Rectangle r, System.Drawing.Font font);
    }

    public interface IDynamicListItem
    {
        View GetView(Context context);
    }
}
