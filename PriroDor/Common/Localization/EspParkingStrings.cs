namespace Cybelor.PriroDor.Mobile.Common.Localization
{
    /// <summary>
    /// Texts shown to the user.
    /// </summary>
    public static class EspParkingStrings
    {
        public const string CLOSE_TEXT = "Close";
    }
}
