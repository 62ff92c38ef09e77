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
        InventoryTemplateItem
    }
}
