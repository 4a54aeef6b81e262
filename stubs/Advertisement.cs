// Stand-in for the ad service (UnityEngine.Advertisements): there is no ad network here, so Show
// only prints that an ad was shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => System.Console.WriteLine("[ad] an ad was shown");
    }
}
