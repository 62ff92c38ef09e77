/*
 * Named font roles for skinned screen elements, from buttons and banners to inventory rows and
 * reports.
 */
namespace Cybelor.PriroDor.Mobile.Common.View
{
    public enum SkinFont
    {
        Default,
        Small,
		InputButtons,
        MenuButtons,
        BannerScreenTitle,
        BannerScreenVersion,
        BannerScreenButton,
        PaymentButtons,
        SwitchboardButtons,
        CameraStamps,
        ScreenTitle,
        LoadingScreen,
        InventoryTemplateItem,
        InputText,
        InventoryRows,
        InventoryRowsHeader,
        MediumFont,
        SmallBoldFont,
        SmallButton,
        SmallFont,
        ReportTextFont,
        TotalPriceFont,
        ReleaseButtonFont,
        ReleaseButtonTextFont,
        /// <summary>
        /// Each alias reuses an earlier member's value, so it resolves to the same font role and
        /// compares equal to it; for example, ReportTipFont equals SmallFont.
        /// </summary>
        DefaultButtonFont = SmallButton,
        DefaultDescriptionFont = Default,
        MenuSecondTitleFont = SmallBoldFont,
        MenuFirstTitleFont = InventoryRowsHeader,
        ProceedButtonFont = InputText,
        DefaultPotraitFont = InventoryRows,
        ReportHeadFont = MediumFont,
        ReportTipFont = SmallFont,
        ParkingSpaceAvailableFont = Small
    }
}
