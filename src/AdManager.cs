/*
 * Plays ads through the Ads service. Awake publishes the instance as current, the "video"
 * placement plays only when ready, and a finished rewarded ad calls GameManager.instance.revive.
 */
using Ads;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager current;

    void Awake()
    {
        current = this;
    }

    public void showAd()
    {
        if(Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    public bool isIncentivizedAvailable()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    public void ShowIncentivizedAdForContinue()
    {
        Advertisement.Show("rewardedVideo", finished =>
        {
            // A skipped or failed ad gives no continue.
            if(finished)
            {
                GameManager.instance.revive();
            }
        });
    }
}
