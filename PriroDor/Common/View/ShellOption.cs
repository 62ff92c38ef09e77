/*
 * Names shell text slots a screen can set.
 */
namespace Cybelor.PriroDor.Mobile.Common.View
{
    public enum ShellOption
    {
        ScreenTitle,
        BackButtonLabel,
        NextButtonLabel,
        TitleButtonLabel,
        LeftBottomLabel,
        CenterBottomLabel,
        SubHeader,
        /// <summary>
        /// Aliases share their target's value, so both names compare equal.
        /// </summary>
        Next = NextButtonLabel,
        NextButton = NextButtonLabel,
        Title = ScreenTitle,
        TITLE_BUTTON_LABEL = TitleButtonLabel
    }
}
