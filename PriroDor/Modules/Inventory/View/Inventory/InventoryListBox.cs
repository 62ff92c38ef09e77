/*
 * A skinned list control that draws group header rows itself and draws other rows through an
 * inventory template, whose button clicks it forwards as command events. Both constructors
 * subscribe to the template's ButtonClick and install it as ItemTemplate, and InitControl applies
 * skin colours and scaled sizes. OnPaintItem sends IGroupHeader items to the header painters and
 * paints every other row as background, template content and then border.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cybelor.EvraRen.CustomUI.ListBox.DynamicListBox;
using Cybelor.PriroDor.Mobile.Common.View;
using Cybelor.PriroDor.Mobile.Modules.Inventory.Model;
using System.Drawing;
using Cybelor.EvraRen.FluidUI.Drawing.GdiPlus;
using Cybelor.EvraRen.FluidUI.Controls;
using Cybelor.PriroDor.Mobile.Common;
using Cybelor.PriroDor.Mobile.Common.Model;
using System.Windows.Forms;

namespace Cybelor.PriroDor.Mobile.Modules.Inventory.View.Inventory
{
	/// <summary>
	/// A ListBox implementation to show asked items.
	/// </summary>
	public class InventoryListBox : DynamicListBox
	{
		public DateTime InventoryOpenTime;

		public Color HeaderLineColor = Color.Black;

		/// <summary>
		/// Stays null until HeaderFont is set, and the getter then falls back to the control's
		/// Font.
		/// </summary>
		private Font _headerFont = null;

		#region Constructors
			public InventoryListBox(AInventoryTemplate template) 
			{
				// The template's ButtonClick is subscribed before the template is installed, so a
				// button click in any row drawn from it reaches OnButtonClick.
				template.ButtonClick += new EventHandler<EventArgs>(this.OnButtonClick);
				this.ItemTemplate = template;
			}

			public InventoryListBox(AInventoryTemplate template, int x, int y, int w, int h)
				: base(x, y, w, h)
			{
				template.ButtonClick += new EventHandler<EventArgs>(this.OnButtonClick);
				this.ItemTemplate = template;
			}
		#endregion

		#region Properties

		public Font HeaderFont
		{
			get { return _headerFont ?? this.Font; }
			set { _headerFont = value; }
		}
		#endregion

		#region Protected methods

		/// <summary>
		/// Initializes the control;
		/// </summary>
		protected override void InitControl()
		{
			base.InitControl();

			// Sizes are base pixels times the skin scale factor: at a factor of 2, the header is
			// 44 px, a row is 40 px and a clicked row is 170 px.
			this.HeaderHeight = 22 * Skin.ScreenScaleFactor;
			this.Anchor =
						AnchorStyles.Left |
						AnchorStyles.Right |
						AnchorStyles.Top |
						AnchorStyles.Bottom;
			this.ItemHeight = 20 * Skin.ScreenScaleFactor;
			this.ClickedItemHeight = 85 * Skin.ScreenScaleFactor;
			this.HeaderBackColor = Skin.Current.GetColor(SkinColor.ListHeaderBack);

			this.ResizeTime = 300;

			this.DisableColorChangeOnSelect = true;

			base.BackColor = Skin.Current.GetColor(SkinColor.BoxBack);
			base.ForeColor = Skin.Current.GetColor(SkinColor.BoxFore);
		}

		#endregion

		public void SetNoStallMode()
		{
			// Only an InventoryTemplate can switch stall mode, so any other AInventoryTemplate is
			// left unchanged.
			InventoryTemplate template = ItemTemplate as InventoryTemplate;
			if (template != null)
				template.SwitchStallMode(true);
		}

		#region Events

		/// <summary>
		/// Event fired when a button is clicked.
		/// </summary>
		public event EventHandler<CommandEventArgs> ButtonClick;

		public void OnButtonClick(object sender, EventArgs e)
		{
			FluidButton button = sender as FluidButton;
			// Nothing is raised if there are no listeners or if the sender is not a FluidButton,
			// because the command is read from the button.
			if (this.ButtonClick == null)
				return;
			if (button == null)
				return;

			// The payload is the DataSource entry at SelectedItemIndex, so DataSource must
			// implement IList and the index must be in range, or this line throws.
			CommandEventArgs args = new CommandEventArgs(button.Command, this,
				(DataSource as IList)[SelectedItemIndex]);

			this.ButtonClick(this, args);
		}
		#endregion

		#region Paint Handling

		protected override void OnPaintItem(ListBoxItemPaintEventArgs e)
		{
			// Both branches draw the item themselves and set Handled before the base call runs.
			if (e.Item is IGroupHeader)
			{
				this.PaintHeader(e);
				e.Handled = true;
			}
			else
			{
				// The background is filled first and the border drawn last, so the border line
				// lies over the template's content.
				this.PaintTemplateBackground(e.Graphics, e.ClientBounds);
				e.PaintTemplate();
				this.PaintBorder(e.Graphics, e.ClientBounds);
				e.Handled = true;
			}

			base.OnPaintItem(e);
		}

		private void PaintHeader(ListBoxItemPaintEventArgs e)
		{
			this.PaintHeaderBackground(e.Graphics, e.ClientBounds);
			this.PaintHeaderContent(e.Item as IGroupHeader, e);
		}

		private void PaintHeaderBackground(Graphics g, Rectangle clientBounds)
		{
			Color headerBack = this.HeaderBackColor;
			// With bounds Y=0 and H=44, the gradient covers rows 0 to 38, the HeaderLineColor line
			// is at row 39, and the second gradient starts at row 40.
			Rectangle rect = new Rectangle(clientBounds.X, clientBounds.Y, clientBounds.Width, clientBounds.Height - 5);

			// Each gradient runs horizontally from a mix of white and the header colour to the
			// plain header colour.
			Color fillColor = Color.White.AlphaBlendColor(headerBack, 200);
			GdiExt.GradientFill(g, rect, fillColor, headerBack, GdiExt.FillDirection.Horizontal);

			using (Pen pen = new Pen(this.HeaderLineColor))
			{
				g.DrawLine(pen, clientBounds.X, clientBounds.Bottom - 5, clientBounds.Right, clientBounds.Bottom - 5);
			}

			rect = new Rectangle(clientBounds.X, clientBounds.Bottom - 4, clientBounds.Width, clientBounds.Height);
			GdiExt.GradientFill(g, rect, fillColor, headerBack, GdiExt.FillDirection.Horizontal);
		}

		private void PaintHeaderContent(IGroupHeader headerItem, ListBoxItemPaintEventArgs e)
		{
			string title = headerItem.Title;
			if (!String.IsNullOrEmpty(title))
			{
				Graphics g = e.Graphics;

				Rectangle clientBounds = e.ClientBounds;
				// The text area loses one pixel in each dimension and is then inset by 5 scaled
				// pixels per side and 1 pixel top and bottom: at scale 1, 240x44 becomes 229x41.
				clientBounds.Height = clientBounds.Height - 1;
				clientBounds.Width = clientBounds.Width - 1;

				clientBounds.Inflate((int)(-5 * ScaleFactor.Width), -1);

				RectangleF orig = new RectangleF(clientBounds.Left, clientBounds.Top, clientBounds.Width, clientBounds.Height);
				// The black copy is drawn one pixel right and down, and the white title is then
				// drawn at the unshifted spot, so the black shows as a shadow.
				orig.X = orig.X + 1;
				orig.Y = orig.Y + 1;

				// An IAutoDrawable header draws itself in the inset bounds instead of the shadowed
				// title, and a header with an empty title draws nothing.
				if (headerItem is IAutoDrawable)
				{
					((IAutoDrawable)headerItem).Draw(g, clientBounds, HeaderFont);
					return;
				}

				// Shadow
				using (Brush brush = new SolidBrush(System.Drawing.Color.Black))
				{
					g.DrawString(title, HeaderFont, brush, orig);
				}

				// The text
				orig.X = orig.X - 1;
				orig.Y = orig.Y - 1;
				using (Brush brush = new SolidBrush(System.Drawing.Color.White))
				{
					g.DrawString(title, HeaderFont, brush, orig);
				}
			}
		}

		private void PaintBorder(Graphics g, Rectangle clientBounds)
		{
			Rectangle rect = clientBounds;
			rect.Width = rect.Width - 1;

			// The check uses BorderColor, but the two bottom lines take the skin's Border and
			// BorderShadow colours.
			if (this.BorderColor.IsEmpty)
				return;

			using (Pen pen = new Pen(Skin.Current.GetColor(SkinColor.Border)))
			{
				g.DrawLine(pen, rect.Left, rect.Bottom - 2, rect.Right, rect.Bottom - 2);

				pen.Color = Skin.Current.GetColor(SkinColor.BorderShadow);
				g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
			}
		}

		private void PaintTemplateBackground(Graphics g, Rectangle clientBounds)
		{
			Rectangle rect = clientBounds;
			Color color = base.BackColor;
			// A transparent list is filled through GraphicsPlus with the back colour at alpha 220,
			// and otherwise the fill is opaque.
			if (this.IsTransparent)
			{
				color = color.AlphaColor(220);
				using (GraphicsPlus gp = new GraphicsPlus(g))
				{
					using (SolidBrushPlus brush = new SolidBrushPlus(color))
					{
						gp.FillRectangle(brush, rect);
					}
				}
			}
			else
			{
				using (SolidBrush brush = new SolidBrush(color))
				{
					g.FillRectangle(brush, rect);
				}
			}
		}
		#endregion
	}
}
