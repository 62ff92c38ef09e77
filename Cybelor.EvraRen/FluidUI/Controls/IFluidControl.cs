using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Cybelor.EvraRen.FluidUI.Controls
{
  /// <summary>
  /// What a panel needs of the controls it holds. Both <see cref="FluidControl"/> and <see cref="FluidPanel"/>
  /// (an Android Activity, so it can't share a base class with the others) implement it.
  /// </summary>
  public interface IFluidControl : IDisposable
  {
    Rectangle Bounds { get; set; }

    AnchorStyles Anchor { get; set; }

    IFluidControl Parent { get; }

    bool Visible { get; set; }

    bool Enabled { get; set; }

    string Text { get; set; }

    Color ForeColor { get; set; }

    Font Font { get; set; }

    void OnPaint(FluidPaintEventArgs e);

    bool OnClick(PointEventArgs p);

    void Invalidate();
  }

  /// <summary>
  /// The framework's own side of a control: who holds it, and how it lists itself for the host's screen dump.
  /// </summary>
  internal interface IFluidNode
  {
    void SetParent(IFluidControl parent);

    /// <summary>Appends one line per visible control; origin is the control's top-left in screen coordinates.</summary>
    void Describe(StringBuilder text, Point origin, int depth);
  }
}
