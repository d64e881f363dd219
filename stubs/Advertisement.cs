// Stand-in for the ad service, which is not rebuilt: an ad prints a line and is watched to the end.
using System;

namespace Ads;

public static class Advertisement
{
    // Set when no ad is ready.
    public static bool noneReady;

    public static bool IsReady(string placement) => !noneReady;

    public static void Show(string placement, Action<bool> finished = null)
    {
        Console.WriteLine("[" + placement + " ad plays]");
        finished?.Invoke(true);
    }
}
