// Stand-in for the ad service's AdsManager: it prints each request that it gets.
using UnityEngine;

public enum ReachedPage
{
    InGame,
}

public class AdsManager
{
    public static readonly AdsManager Instance = new AdsManager();

    public void ShowMoreGames()
    {
        Debug.Log("Ads: more games");
    }

    public void SetStatus(ReachedPage page)
    {
        Debug.Log("Ads: full screen ad at " + page);
    }
}
