/*
 * Drives Unity Ads. Start initializes the SDK four seconds later unless the stored rmvd value is
 * 1. ShowInterstitial and ShowRewardBasedVideo both show the interId placement, setting the shared
 * inter flag first so the result callback knows which path to resume. Interstitial outcomes call
 * gm.ProceedNext, and a finished rewarded view calls gm.ExtraPwr(en). raInt becomes 1 before every
 * ProceedNext or ExtraPwr call made here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;


public class AdMngr : MonoBehaviour
{
    public int raInt;
    public int en;
    public GameManager gm;
    public bool showSkippAd;
    /// <summary>
    /// Set right before each Show call; the callbacks read it to choose ProceedNext (true) or
    /// ExtraPwr (false).
    /// </summary>
    bool inter;

    private string gameId = "YOUR_GAME_ID";
    public string interId = "interst"; 

    void Start()
    {
        raInt = PlayerPrefs.GetInt("rmvd");
        if (raInt == 1)
        {
            return;
        }
        else
        {
            // Invoke finds the method by its name string, so renaming LoadingAds stops
            // initialization without a compile error.
            Invoke("LoadingAds", 4);
        }
    }
    void LoadingAds()
    {
        Advertisement.Initialize(gameId, false);
    }
    public void ShowInterstitial()
    {
        if (Advertisement.IsReady(interId))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleResult;
            inter = true;
            Advertisement.Show(interId, options);
        }
        else
        {
            // With no interstitial ready, the game moves on at once instead of waiting.
            raInt = 1;
            gm.ProceedNext();
            Debug.LogError("inters not show");
        }
    }

    public void Noads()
    {
        // raInt is 1 for one second, then OnAds resets it to 0 unless rmvd is stored as 1.
        raInt = 1;
        if (PlayerPrefs.GetInt("rmvd") != 1)
            Invoke("OnAds", 1);
    }
    void OnAds()
    {
        raInt = 0;
    }
    public void ShowRewardBasedVideo()
    {
        StartCoroutine(LoadAndShowAd());
    }
    IEnumerator LoadAndShowAd()
    {
        // Checks the default placement every half second plus one frame, with no time limit.
        while (!Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
            yield return null;
        }

        ShowRewardAd();
    }
    void ShowRewardAd()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        // False means a finished view is rewarded through ExtraPwr(en).
        inter = false;
        Advertisement.Show(interId, options);
    }
    private void HandleResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            raInt = 1;
            if (inter)
            {
                gm.ProceedNext();
            }
            else
            {
                gm.ExtraPwr(en);
            }
        }
        else if (result == ShowResult.Skipped)
        {
            // A skipped or failed rewarded view grants nothing and leaves raInt unchanged.
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            if (inter)
            {
                raInt = 1;
                gm.ProceedNext();
            }
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            if (inter)
            {
                raInt = 1;
                gm.ProceedNext();
            }
        }
    }
    /// <summary>
    /// Same branching as HandleResult; only the rewarded path registers this one.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            raInt = 1;
            if (inter)
            {
                gm.ProceedNext();
            }
            else
            {
                gm.ExtraPwr(en);
            }
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
            if (inter)
            {
                raInt = 1;
                gm.ProceedNext();
            }
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
            if (inter)
            {
                raInt = 1;
                gm.ProceedNext();
            }
        }

    }
}
