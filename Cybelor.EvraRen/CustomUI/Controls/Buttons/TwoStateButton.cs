using System.Drawing;
using Cybelor.EvraRen.FluidUI.Controls;

namespace Cybelor.EvraRen.CustomUI.Controls.Buttons
{
  /// <summary>
  /// A button that each click turns on or off, painted in SelectedBackColor while on and StandardBackColor while off.
  /// </summary>
  public class TwoStateButton : FluidButton
  {
    private bool _selected;

    public Color SelectedBackColor { get; set; }

    public Color StandardBackColor { get; set; }

    internal override void OnButtonClick()
    {
      _selected = !_selected;
    }

    internal override Color PaintBackColor
    {
      get
      {
        var color = _selected ? SelectedBackColor : StandardBackColor;
        return color.IsEmpty ? BackColor : color;
      }
    }
  }
}
