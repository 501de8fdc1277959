// Stand-in for I2 Localization (I2.Loc): the game only imports the namespace (its texts come from Locale), so this holds nothing more.
namespace I2.Loc
{
    public static class LocalizationManager
    {
    }
}
