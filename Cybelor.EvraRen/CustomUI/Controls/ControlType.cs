namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// How a form field is edited. The field names (NoticeScreenData) and the input names
  /// (IssueNoticeMediator.OpenInputScreen) are one set: each input name is its field's value.
  /// </summary>
  public enum ControlType
  {
    TextField,
    DropDownList,
    NumericField,
    AutoCompleteField,
    AddressPopup,
    Alpha = TextField,
    Numeric = NumericField,
    SelectionList = DropDownList,
    Predefined = AutoCompleteField,
    MultiLineText = AddressPopup
  }
}
