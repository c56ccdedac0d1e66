// The Unity player's part: builds the level scene, then runs frames and presses buttons from stdin.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Returns the first component of type T on an object not yet destroyed, or null when there is
    /// none.
    /// </summary>
    public static T Get<T>() => Engine.Live.OfType<T>().FirstOrDefault();

    public static void Launch()
    {
        // The handler has to be set before LoadScene, which calls it during the call to build the
        // scene's objects.
        Engine.SceneLoaded = Build;
        SceneManager.LoadScene("Level1");
        // These two are made after the load, so its sweep of unkept objects does not mark them;
        // whether later loads spare them depends on those components.
        new GameObject("Kept").AddComponent<DontDest>();
        new GameObject("KeptOnce").AddComponent<DontDoDest>();
    }

    // The objects a level scene holds, with the fields that the inspector sets.
    static void Build(string scene)
    {
        // A scene name after "Level" gives the next number, so "Level1" gives "Level2"; any other
        // name, such as "Lvls", gives "Level1".
        string next = "Level" + (scene.StartsWith("Level") ? int.Parse(scene.Substring(5)) + 1 : 1);
        var game = new GameObject("Game");
        var gm = game.AddComponent<GameManager>();
        gm.ToNextLvl = next;
        var ads = game.AddComponent<AdMngr>();
        ads.gm = gm;
        ads.en = 5;
        game.AddComponent<FpsCounter>();

        var store = new GameObject("IAP");
        var iap = store.AddComponent<XiaomiIapManager>();
        iap.resultText = store.AddComponent<Text>();
        iap.RemoveAdsButton = new GameObject("RemoveAdsButton");
        iap.StoreHandler = store.AddComponent<StoreListener>();

        var panel = new GameObject("Panel");
        panel.AddComponent<CanvasGroup>();
        var tutos = panel.AddComponent<Tutos>();
        tutos.txt = panel.AddComponent<Text>();
        tutos.txt.text = "Tap to play";
        tutos.TranslatedText = "Touchez pour jouer";
        tutos.startfade = tutos.starttofadeout = true;
        tutos.ToNextLvl = next;
    }

    public static void Main()
    {
        Launch();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                if (line.StartsWith("wait "))
                {
                    // A line such as "wait 1.5" runs frames for 1.5 seconds of real time.
                    Engine.Run(float.Parse(line.Substring(5)));
                }
                else
                {
                    // Any other line is read as Type.Method, e.g. "GameManager.ProceedNext": the
                    // first live component with that type name has that public method called
                    // without arguments.
                    var press = line.Split('.');
                    var target = Engine.Live.First(c => c.GetType().Name == press[0]);
                    target.GetType().GetMethod(press[1]).Invoke(target, null);
                }
            }
            catch (Exception e)
            {
                // Invoke wraps the method's own exception, so the inner message is shown when
                // there is one.
                Console.WriteLine($"error: cannot carry out '{line}': {(e.InnerException ?? e).Message}");
            }
            var store = Get<XiaomiIapManager>();
            var tutos = Get<Tutos>();
            // After every line, handled or not, the level's state is printed on one line.
            Console.WriteLine($"{Engine.Scene} {Time.time:0.00}s | iap '{store.resultText.text}' button {(store.RemoveAdsButton.activeSelf ? "shown" : "hidden")} | " +
                $"raInt {Get<AdMngr>().raInt} power {Get<GameManager>().power} | panel {tutos.gameObject.GetComponent<CanvasGroup>().alpha:0.00} '{tutos.txt.text}' | " +
                $"{GUI.lastLabel} | kept {string.Join(" ", Engine.Live.Where(c => c is DontDest || c is DontDoDest).Select(c => c.GetType().Name))}");
        }
    }
}
