namespace Cybelor.EvraRen.CustomUI.Controls
{
  /// <summary>
  /// What a key input screen accepts. NUMERIC is the older spelling of Numeric.
  /// </summary>
  public enum InputType
  {
    Text,
    Numeric,
    NUMERIC = Numeric,
    Decimal,
    Alpha,
    Alphanumeric,
    Money
  }
}
