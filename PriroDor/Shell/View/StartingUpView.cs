/*
 * MicroFormView with no behaviour of its own; its constructors pass a position and size, given
 * separately or as a Rectangle, to the base view.
 */
using System.Drawing;
using Cybelor.EvraRen.AndroidUI;
using Cybelor.PriroDor.Mobile.Common.View;

namespace Cybelor.PriroDor.Mobile.Shell.View
{
    public class StartingUpView : MicroFormView
    {
        public StartingUpView()
        {
        }
        
        public StartingUpView(Rectangle bounds)
            : base(bounds.X, bounds.Y, bounds.Width, bounds.Height)
        {
        }

        public StartingUpView(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
        }
    }
}
