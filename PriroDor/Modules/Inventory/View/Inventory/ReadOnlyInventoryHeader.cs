/*
 * Draws a fixed header row for a read-only inventory list with four column captions: Plate,
 * Permit, Payment and Stall. Each caption is drawn twice, first in black and then one pixel up and
 * left in white, so the white text has a dark shadow. Title returns a constant string.
 */
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Common.Model;
using System.Drawing;


namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
    class ReadOnlyInventoryHeader : IGroupHeader, IAutoDrawable
    {
        #region IGroupHeader Members

        public string Title
        {
            get{return "Title";}
        }

        #endregion

        #region IAutoDrawable Members

        /// <summary>
        /// r is a struct passed by value, so moving it does not affect the caller. Every X after
        /// the first is computed from r.Width alone, not from the incoming r.X; with a width of 240
        /// the later captions start at 90, 150 and 216. Y is moved back down by one before each
        /// black pass, so all captions share one baseline.
        /// </summary>
        public void Draw(Graphics g, Rectangle r, Font font)
        {
            r.Y += 3;
            r.X += 5;
            using (Brush bk = new SolidBrush(Color.Black))
            {
                g.DrawString("Plate", font, bk, r);
            }
            r.X -= 1;
            r.Y -= 1;
            using (Brush fr = new SolidBrush(Color.White))
            {
                g.DrawString("Plate", font, fr, r);
            }

            r.X = r.Width/3 + 10;
            r.Y += 1;
            using (Brush bk = new SolidBrush(Color.Black))
            {
                g.DrawString("Permit", font, bk, r);
            }
            r.X -= 1;
            r.Y -= 1;
            using (Brush fr = new SolidBrush(Color.White))
            {
                g.DrawString("Permit", font, fr, r);
            }

            r.X = r.Width*2/3 - 10;
            r.Y += 1;
            using (Brush bk = new SolidBrush(Color.Black))
            {
                g.DrawString("Payment", font, bk, r);
            }
            r.X -= 1;
            r.Y -= 1;
            using (Brush fr = new SolidBrush(Color.White))
            {
                g.DrawString("Payment", font, fr, r);
            }

            r.X = r.Width * 5/6 + 16;
            r.Y += 1;
            using (Brush bk = new SolidBrush(Color.Black))
            {
                g.DrawString("Stall", font, bk, r);
            }
            r.X -= 1;
            r.Y -= 1;
            using (Brush fr = new SolidBrush(Color.White))
            {
                g.DrawString("Stall", font, fr, r);
            }
        }

        #endregion
    }
}
