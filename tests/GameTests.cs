/*
 * Drives the engine frame by frame and checks the level's ads, store purchase and panel against
 * set timings. Each test class builds on LevelTest, which zeroes the saved prefs and relaunches;
 * tests then pass real seconds with Engine.Run and reach components through Player.Get.
 * Engine.Run(0) runs exactly one frame, since its loop checks the time only after a frame. A
 * purchase succeeds only after RemoveAds sets UnityPurchasing.paid; Relaunch clears that flag but
 * keeps saved prefs, which is how a removal reaches the next launch.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in is shared by all tests, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a new launch, before the first frame: prefs and fields may still be set.
public abstract class LevelTest
{
    /// <summary>
    /// Prefs live in a file across tests, so they are zeroed before the relaunch to keep a previous
    /// test's values out.
    /// </summary>
    protected LevelTest()
    {
        PlayerPrefs.SetInt("rmvd", 0);
        PlayerPrefs.SetInt("From", 0);
        PlayerPrefs.SetInt("LangState", 0);
        Relaunch();
    }

    protected static void Relaunch()
    {
        Engine.Reset();
        Player.Launch();
    }

    /// <summary>
    /// A tenth of a second is enough, since UnityPurchasing answers the purchase on the following
    /// frame.
    /// </summary>
    protected static void Buy()
    {
        Player.Get<StoreListener>().BuyProductID();
        Engine.Run(0.1f);
    }

    // Remove-ads is only had by buying it, with the purchase stand-in set to paid by the test.
    protected static void RemoveAds()
    {
        // The 0.2 seconds of frames let sign-in and purchasing connect, which takes four frames,
        // before the purchase is made.
        UnityPurchasing.paid = true;
        Engine.Run(0.2f);
        Buy();
    }
}

public class AdsTests : LevelTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AdsInitializeFourSecondsAfterStartUnlessRemoved(bool removed)
    {
        if (removed)
            RemoveAds();
        // Relaunch drops the paid flag, so only the saved prefs tell the new launch that ads were
        // bought.
        Relaunch();
        // 3.8 and then 0.4 more seconds bracket the four-second delay after Start.
        Engine.Run(3.8f);
        Assert.False(Advertisement.IsReady());
        Engine.Run(0.4f);
        Assert.Equal(!removed, Advertisement.IsReady());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void InterstitialAdvancesTheLevelWithOrWithoutAnAd(bool ready)
    {
        // One frame lets Awake and Start run before the ad is asked for.
        Engine.Run(0);
        if (ready)
            Advertisement.Initialize("game", false);
        Player.Get<AdMngr>().ShowInterstitial();
        Assert.Equal("Level2", Engine.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("From"));
    }

    [Fact]
    public void RewardVideoWaitsForAnAdThenGrantsPowerWithoutAdvancing()
    {
        Engine.Run(0);
        var ads = Player.Get<AdMngr>();
        ads.ShowRewardBasedVideo();
        // No ad is ready for the first second, so power must stay 0; 0.7 s after Initialize the
        // test expects en to have been added.
        Engine.Run(1);
        Assert.Equal(0, ads.gm.power);
        Advertisement.Initialize("game", false);
        Engine.Run(0.7f);
        Assert.Equal(ads.en, ads.gm.power);
        Assert.Equal("Level1", Engine.Scene);
    }

    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 1)]
    public void NoadsRaisesRaIntForOneSecondUnlessRemoved(bool removed, int after)
    {
        if (removed)
            RemoveAds();
        Relaunch();
        Engine.Run(0);
        var ads = Player.Get<AdMngr>();
        ads.Noads();
        // raInt is expected to be 1 right after the call, and back to 0 after 1.2 s only when ads
        // were not removed.
        Assert.Equal(1, ads.raInt);
        Engine.Run(1.2f);
        Assert.Equal(after, ads.raInt);
    }
}

public class PurchaseTests : LevelTest
{
    XiaomiIapManager iap => Player.Get<XiaomiIapManager>();

    [Fact]
    public void AwakeSignsInThenConnectsPurchasing()
    {
        // Each Engine.Run(0) is one frame, and each sign-in or purchasing answer arrives one frame
        // after its request, so the text steps once per frame.
        var texts = new string[4];
        for (int frame = 0; frame < 4; frame++)
        {
            Engine.Run(0);
            texts[frame] = iap.resultText.text;
        }
        Assert.Equal(new[] { "", "Initialized", "login succesful", "connected Unity IAP" }, texts);
        Assert.True(iap.connectn);
        Assert.True(iap.RemoveAdsButton.activeSelf);
    }

    [Fact]
    public void UnpaidPurchaseIsCancelled()
    {
        Engine.Run(0.2f);
        Buy();
        Assert.Equal("purchasing cancelled", iap.resultText.text);
        Assert.Equal(0, PlayerPrefs.GetInt("rmvd"));
        Assert.True(iap.RemoveAdsButton.activeSelf);
    }

    [Fact]
    public void PaidPurchaseRemovesAdsForTheNextLaunch()
    {
        RemoveAds();
        Assert.Equal("purchasing completed", iap.resultText.text);
        Assert.False(iap.RemoveAdsButton.activeSelf);

        Relaunch();
        Engine.Run(0);
        Assert.False(iap.RemoveAdsButton.activeSelf);
        Assert.Equal(1, Player.Get<AdMngr>().raInt);
    }

    [Fact]
    public void PressingBeforePurchasingConnectsRetriesItsSetup()
    {
        Engine.Run(0);
        Engine.Run(0);
        Assert.Equal("Initialized", iap.resultText.text);
        Player.Get<StoreListener>().BuyProductID();
        Assert.Equal("not connected", iap.resultText.text);
        Engine.Run(0.2f);
        Buy();
        Assert.Equal("purchasing cancelled", iap.resultText.text);
    }
}

public class PanelTests : LevelTest
{
    Tutos tutos => Player.Get<Tutos>();
    CanvasGroup panel => Player.Get<CanvasGroup>();

    [Theory]
    [InlineData(0, false, 0.2f)]
    [InlineData(1, false, 3.7f)]
    [InlineData(1, true, 0.3f)]
    public void PanelFadesInAfterItsDelayTranslated(int from, bool end, float delay)
    {
        // From 1 with end false is expected to delay the fade-in to 3.7 s; the other cases take
        // 0.2 or 0.3 s.
        PlayerPrefs.SetInt("From", from);
        PlayerPrefs.SetInt("LangState", 1);
        tutos.end = end;
        // Running 0.1 s short of the delay must leave the panel hidden, and 0.6 s more must fully
        // show it.
        Engine.Run(delay - 0.1f);
        Assert.Equal(0, panel.alpha);
        Engine.Run(0.6f);
        Assert.Equal(1, panel.alpha);
        Assert.Equal(tutos.TranslatedText, tutos.txt.text);
    }

    [Fact]
    public void PanelShowsTheTranslationAndFadesOutFiveSecondsAfterShown()
    {
        PlayerPrefs.SetInt("LangState", 1);
        Engine.Run(0.7f);
        Assert.Equal(tutos.TranslatedText, tutos.txt.text);
        Assert.Equal(1, panel.alpha);
        // At about 5.2 s the panel is still shown; by about 6.2 s it has faded out.
        Engine.Run(4.5f);
        Assert.Equal(1, panel.alpha);
        Engine.Run(1);
        Assert.Equal(0, panel.alpha);
    }

    [Fact]
    public void OfferPanelSkipsToTheNextLevelWhenAdsAreRemoved()
    {
        RemoveAds();
        Relaunch();
        tutos.offer = true;
        Engine.Run(0.7f);
        Assert.Equal("Level2", Engine.Scene);
    }

    [Fact]
    public void OnFadeFadesInAndOutFadeFadesOut()
    {
        tutos.startfade = false;
        Engine.Run(0);
        tutos.OnFade();
        Engine.Run(0.8f);
        Assert.Equal(1, panel.alpha);
        tutos.OutFade();
        Engine.Run(0.5f);
        Assert.Equal(0, panel.alpha);
    }

    [Theory]
    [InlineData("MainM", "Lvls", 0)]
    [InlineData("LoadToNextLvl", "Level2", 1)]
    public void NavigationFadesOutThenLoadsHalfASecondLater(string button, string scene, int from)
    {
        // From starts opposite to the value the button should save, so the assertion proves the
        // button wrote it.
        PlayerPrefs.SetInt("From", 1 - from);
        Engine.Run(0);
        var shown = panel;
        shown.alpha = 1;
        typeof(Tutos).GetMethod(button).Invoke(tutos, null);
        Assert.Equal(from, PlayerPrefs.GetInt("From"));
        // At 0.4 s the panel has faded but the old scene remains; the load comes by 0.6 s.
        Engine.Run(0.4f);
        Assert.Equal(0, shown.alpha);
        Assert.Equal("Level1", Engine.Scene);
        Engine.Run(0.2f);
        Assert.Equal(scene, Engine.Scene);
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        tutos.Rate();
        tutos.OpenFacebook();
        tutos.OpenTwitter();
        // Console output is captured, and each link is expected as its own "open" line.
        Assert.Equal("open market://details?id=com.example.app\nopen https://www.facebook.com/examplestudio/\nopen https://twitter.com/examplestudio\n", output.ToString());
    }

    [Fact]
    public void FpsCounterShowsTheFrameTime()
    {
        Engine.Run(1);
        // The label must show milliseconds with one decimal and a whole frame rate; frames sleep
        // 16 ms, so the value should fall between 10 and 40.
        var label = Regex.Match(GUI.lastLabel, @"^(\d+\.\d) ms \(\d+ fps\)$");
        Assert.True(label.Success, GUI.lastLabel);
        Assert.InRange(float.Parse(label.Groups[1].Value), 10, 40);
    }

    [Fact]
    public void KeptObjectsOutliveSceneLoads()
    {
        Engine.Run(0);
        Player.Get<GameManager>().ProceedNext();
        Engine.Run(0);
        // DontDoDest is expected to survive the first load but be gone about two seconds later,
        // while DontDest survives a second load.
        Assert.NotNull(Player.Get<DontDoDest>());
        Engine.Run(2.1f);
        Assert.Null(Player.Get<DontDoDest>());
        Player.Get<GameManager>().ProceedNext();
        Assert.NotNull(Player.Get<DontDest>());
    }
}
