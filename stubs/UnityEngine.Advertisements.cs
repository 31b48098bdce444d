// Stand-in for the ad network (UnityEngine.Advertisements): no ad is served; each call writes one
// line saying what would be shown.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show()
        {
            Console.WriteLine("ad: a full-screen ad would show");
        }

        public static class Banner
        {
            public static void Show()
            {
                Console.WriteLine("ad: the banner would show");
            }

            public static void Hide()
            {
                Console.WriteLine("ad: the banner would hide");
            }
        }
    }
}
