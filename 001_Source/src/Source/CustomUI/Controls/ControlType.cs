namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// How a form field is edited.
  /// </summary>
  public enum ControlType
  {
    TextField,
    DropDownList,
    NumericField,
    AutoCompleteField,
    AddressPopup,
    Alpha,
    Numeric,
    SelectionList,
    Predefined,
    MultiLineText
  }
}
