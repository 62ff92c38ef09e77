namespace Cybelor.PriroDor.Mobile.Common.View
{
    public enum ShellOption
    {
        ScreenTitle,
        BackButtonLabel,
        NextButtonLabel,
        TitleButtonLabel,
        LeftBottomLabel,
        CenterBottomLabel
    }
}
