/*
 * Builds a fixed dark colour theme by filling two lookup tables and handing both to the base Skin
 * through its Colors and Fonts properties. One table maps each SkinColor key to a System.Drawing
 * colour and the other maps each SkinFont key to a font. All of the work happens once in the
 * constructor, so both tables are complete before the constructor returns. The Name property
 * returns a constant label that does not depend on either table.
 */
using System.Collections.Generic;
using System.Drawing;
using Cybelor.PriroDor.Mobile.Common.View;
using SysColor = System.Drawing.Color;

namespace Cybelor.PriroDor.Mobile.Skins.DarkGlass {
    /// <summary>
    /// A concrete Skin whose only state is the two tables set in its constructor, plus a constant
    /// name.
    /// </summary>
    public class DarkGlassSkin : Skin {
        /// <summary>
        /// Every entry is added with Dictionary.Add, which throws ArgumentException on a repeated
        /// key. Listing any SkinColor or SkinFont twice therefore makes construction fail instead
        /// of silently replacing the earlier value.
        /// </summary>
        public DarkGlassSkin() {
            var colors = new Dictionary<SkinColor, SysColor>();
            colors.Add(SkinColor.FontColor, SysColor.White);
            // Three-argument FromArgb fixes alpha at 255, so this is an opaque near-black with
            // red, green and blue all at 10. Each argument must lie in 0 to 255, or FromArgb
            // throws ArgumentException.
            colors.Add(SkinColor.BackgoundColor, SysColor.FromArgb(10, 10, 10));
            colors.Add(SkinColor.TitleBackgroundColor, SysColor.DimGray);
            colors.Add(SkinColor.OverviewItemBackgroundColor, SysColor.FromArgb(50, 50, 50));
            colors.Add(SkinColor.ReloadButtonBackgroundColor, SysColor.Black);
            colors.Add(SkinColor.ReloadButtonBorderColor, SysColor.Gray);
            colors.Add(SkinColor.WelcomeDefaultButtonBackgroundColor, SysColor.DarkGray);
            colors.Add(SkinColor.WelcomeDefaultButtonTextColor, SysColor.White);
            colors.Add(SkinColor.WelcomeDefaultButtonBorderColor, SysColor.MidnightBlue);
            colors.Add(SkinColor.WelcomeButtonFocusBackgroundColor, SysColor.Gold);
            colors.Add(SkinColor.ButtonFocusColor, SysColor.Green);
            colors.Add(SkinColor.WelcomeTransactionTotalColor, SysColor.DarkBlue);
            colors.Add(SkinColor.WelcomeTransactionTotalBorderColor, SysColor.White);
            colors.Add(SkinColor.ButtonBackgroundColor, SysColor.Black);
            colors.Add(SkinColor.ButtonBorderColor, SysColor.Black);
            colors.Add(SkinColor.TransactionTotalColor, SysColor.Black);
            colors.Add(SkinColor.TransactionTotalBorderColor, SysColor.White);
            colors.Add(SkinColor.ButtonTextColor, SysColor.White);
            colors.Add(SkinColor.ReportThankyouColor, SysColor.White);
            colors.Add(SkinColor.ReportBackgroundColor, SysColor.Gainsboro);
            colors.Add(SkinColor.PrintButtonDefaultBackgroundColor, SysColor.Black);
            colors.Add(SkinColor.PrintButtonDefaultBorderColor, SysColor.Black);
            colors.Add(SkinColor.PrintButtonFocusBackgroundColor, SysColor.LightGray);
            colors.Add(SkinColor.CloseButtonDefaultBackgroundColor, SysColor.FloralWhite);
            colors.Add(SkinColor.CloseButtonFocusBackgroundColor, SysColor.Gray);
            colors.Add(SkinColor.TotalPriceTextBackgroundColor, SysColor.Black);
            colors.Add(SkinColor.TotalPriceTextFontColor, SysColor.White);
            colors.Add(SkinColor.TicketDescriptionTextColor, SysColor.White);
            colors.Add(SkinColor.CouponBackgroundColor, SysColor.FromArgb(0, 40, 80));
            colors.Add(SkinColor.WelcomeSecondButtonBackgroundColor, SysColor.Black);
            colors.Add(SkinColor.WelcomeSecondButtonBorderColor, SysColor.Gray);
            colors.Add(SkinColor.WelcomeSecondButtonFocusBackgroundColor, SysColor.Tomato);
            colors.Add(SkinColor.TableRowBackgroundColor, SysColor.Yellow);
            colors.Add(SkinColor.TableRowFocusBackgroundColor, SysColor.Orange);
            colors.Add(SkinColor.KeypadKeyTextColor, SysColor.Red);
            colors.Add(SkinColor.KeypadBackgroundColor, SysColor.Green);
            // The focused keypad background is 0,130,0, while the unfocused one on the previous
            // line is the named Green, which is 0,128,0. The two differ by only two steps in the
            // green channel.
            colors.Add(SkinColor.KeypadFocusBackgroundColor, SysColor.FromArgb(0, 130, 0));
            colors.Add(SkinColor.KeypadRadioButtonOptionColor, SysColor.FromArgb(74, 0, 132));
            colors.Add(SkinColor.KeypadRadioButtonSelectedOptionColor, SysColor.Blue);
            colors.Add(SkinColor.KeypadRadioButtonSelectedOptionBorderColor, SysColor.MidnightBlue);
            colors.Add(SkinColor.FormBackgroundColor, SysColor.FromArgb(140, 0, 0));
            colors.Add(SkinColor.FormTextColor, SysColor.Black);
            colors.Add(SkinColor.NavigationButtonDefaultBackgroundColor, SysColor.FromArgb(133, 133, 133));
            colors.Add(SkinColor.NavigationButtonDefaultBorderColor, SysColor.FromArgb(24, 24, 24));
            colors.Add(SkinColor.NavigationButtonFocusBackgroundColor, SysColor.Black);
            colors.Add(SkinColor.NavigationButtonFocusBorderColor, SysColor.FromArgb(74, 74, 74));
            colors.Add(SkinColor.NavigationButtonFocusTextColor, SysColor.Green);
            colors.Add(SkinColor.NavigationButtonDefaultTextColor, SysColor.DarkRed);
            colors.Add(SkinColor.ApprovedAlterationButtonsTextColor, SysColor.FromArgb(255, 200, 0));
            colors.Add(SkinColor.ParkingSpaceAvailableColor, SysColor.DarkRed);
            colors.Add(SkinColor.CouponDescriptionTextColor, SysColor.White);
            colors.Add(SkinColor.CouponAmountTextColor, SysColor.Black);
            colors.Add(SkinColor.ReleaseButtonBackgroundColor, SysColor.Green);
            colors.Add(SkinColor.ReleaseButtonBorderColor, SysColor.DarkBlue);
            colors.Add(SkinColor.ReleaseButtonFocusBackgroundColor, SysColor.Indigo);
            colors.Add(SkinColor.ReleaseButtonTextColor, SysColor.DarkRed);
            colors.Add(SkinColor.NewReservationBackgroundColor, SysColor.White);
            colors.Add(SkinColor.NewReservationNameBackgroundColor, SysColor.DarkViolet);
            colors.Add(SkinColor.NewReservationFooterBackgroundColor, SysColor.FromArgb(21, 105, 174));

            // The table is assigned only after every entry has been added, so the Colors property
            // never exposes a partly filled dictionary.
            this.Colors = colors;

            // Keys are SkinFont values and each value is a Font object held by this table once it
            // is assigned to Fonts.
            var fonts = new Dictionary<SkinFont, Font>();
            // Sizes are float em-sizes. Integer literals such as 7 or 10 on later lines convert
            // implicitly to float, so 7 and 7f give the same result.
            fonts.Add(SkinFont.DefaultButtonFont, GetFont(FontFamily.GenericSansSerif, 8f, FontStyle.Bold));
            fonts.Add(SkinFont.DefaultDescriptionFont, GetFont(FontFamily.GenericSansSerif, 8f, FontStyle.Regular));
            fonts.Add(SkinFont.MenuSecondTitleFont, GetFont(FontFamily.GenericSerif, 7, FontStyle.Bold));
            fonts.Add(SkinFont.MenuFirstTitleFont, GetFont(FontFamily.GenericSansSerif, 8, FontStyle.Bold));
            fonts.Add(SkinFont.ProceedButtonFont, GetFont(FontFamily.GenericSansSerif, 10, FontStyle.Bold));
            fonts.Add(SkinFont.DefaultPotraitFont, GetFont(FontFamily.GenericSansSerif, 8, FontStyle.Bold));
            fonts.Add(SkinFont.ReportHeadFont, GetFont(FontFamily.GenericSansSerif, 9, FontStyle.Bold));
            fonts.Add(SkinFont.ReportTextFont, GetFont(FontFamily.GenericSansSerif, 10, FontStyle.Bold));
            fonts.Add(SkinFont.ReportTipFont, GetFont(FontFamily.GenericSansSerif, 7, FontStyle.Regular));
            // Unlike its neighbours, this entry is built directly with the Font constructor rather
            // than through GetFont. With no unit given, the size is measured in points, so it is
            // an 18-point bold generic sans-serif font whatever GetFont does with its arguments.
            fonts.Add(SkinFont.TotalPriceFont, new Font(FontFamily.GenericSansSerif, 18, FontStyle.Bold));
            fonts.Add(SkinFont.ReleaseButtonFont, GetFont(FontFamily.GenericSansSerif, 9, FontStyle.Bold));
            fonts.Add(SkinFont.ReleaseButtonTextFont, GetFont(FontFamily.GenericSansSerif, 16, FontStyle.Regular));
            fonts.Add(SkinFont.ParkingSpaceAvailableFont, GetFont(FontFamily.GenericSansSerif, 8, FontStyle.Bold));

            // As with Colors, the table is assigned only after all thirteen font entries have been
            // added.
            this.Fonts = fonts;
        }

        /// <summary>
        /// Overrides the base Name with the constant "DarkGlass". The value is fixed and is not
        /// read from the colour or font tables.
        /// </summary>
        public override string Name {
            get { return "DarkGlass"; }
        }
    }
}
