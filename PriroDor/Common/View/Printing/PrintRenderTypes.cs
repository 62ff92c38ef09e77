/*
 * Two print render modes; Image and LOW_RES alias Graphics, HIGH_RES Text.
 */
namespace Cybelor.PriroDor.Mobile.Common.View.Printing
{
    public enum PrintRenderTypes
    {
        Graphics=1,
        Text=2,
        Image=Graphics, LOW_RES=Graphics, HIGH_RES=Text,
    }
}
