/*
 * A FluidPanel that turns on double buffering during initialisation; its constructors simply pass
 * their bounds on to the base.
 */
using System.Drawing;
using System.Windows.Forms;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.PriroDor.Mobile.Common.View
{
    public class SkinnedPanel : FluidPanel
    {
        public SkinnedPanel() {}

        public SkinnedPanel(Rectangle bounds) : base(bounds.X, bounds.Y, bounds.Width, bounds.Height) {}

        public SkinnedPanel(int x, int y, int w, int h) : base(x, y, w, h) {}

        protected override void InitControl()
        {
            base.InitControl();

            // Double buffering is set after the base finishes its own initialisation.
            this.EnableDoubleBuffer = true;
        }
    }
}
