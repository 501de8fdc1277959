// Stand-in for Unity Ads (UnityEngine.Advertisements): the game only imports the namespace (it shows no ad), so this holds nothing more.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
    }
}
