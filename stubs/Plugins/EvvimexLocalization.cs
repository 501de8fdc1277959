// Stand-in for Evvimex.Localization: the game only imports the namespace (its texts come from Locale), so this holds nothing more.
namespace Evvimex.Localization
{
    public static class LocalizationSettings
    {
    }
}
