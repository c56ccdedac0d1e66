/*
 * Fades a UI panel in and out through its CanvasGroup alpha and changes scenes. Start picks the
 * fade-in delay from the stored "From" value and the panel flags, and swaps in translated text
 * when "LangState" is 1. Scene changes store "From", fade the panel out and load the scene half a
 * second later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
public class Tutos : MonoBehaviour {

    public bool startfade;
    public bool starttofadeout;
    CanvasGroup cg;
    float delay;
    public bool end;
    private bool goin;
    private bool done;
    public bool offer;
    public Text txt;
    public string TranslatedText;
    private int lang;
    public string ToNextLvl;
    void Start () {
        cg = this.gameObject.GetComponent<CanvasGroup>();
        // An offer panel with a stored "rmvd" of 1 moves straight to the next level, skipping the
        // fade-in and translation.
        if(offer)
        {
            int rmvf = PlayerPrefs.GetInt("rmvd");
            if(rmvf==1)
            {
                LoadToNextLvl();
                return;
            }
            
        }
        // "From" is 1 after LoadToNextLvl: the delay is 0.3 s with end set, otherwise 3.7 s; any
        // other value gives 0.2 s.
        if (PlayerPrefs.GetInt("From") == 1)
        {
            if (startfade)
            {
                
                if (end)
                {
                    delay = 0.3f;
                    StartCoroutine(FadeIn());
                }
                else
                {
                    delay = 3.7f;
                    StartCoroutine(FadeIn());
                }
            }
        }
        else
        {
            if (startfade){
            delay = 0.2f;
            StartCoroutine(FadeIn());
            }
        }

      
     

        lang = PlayerPrefs.GetInt("LangState");
        if(lang==1)
        {
            if(txt!=null)
            {
                txt.text=TranslatedText;
            }
        }
   
	}
	

    public void OnFade()
    {
        // done and goin stop repeated calls from starting overlapping fade-ins; both are cleared
        // when a fade finishes.
        if (!done)
        {
            done = true;
            if (!goin)
            {
                goin = true;
                delay = 0.3f;
                StartCoroutine(FadeIn());
            }
        }
    }
    IEnumerator FadeIn()
    {

        yield return new WaitForSeconds(delay);
        while (cg.alpha < 1)
        {
            // At three alpha units per second, a full fade takes about a third of a second.
            cg.alpha += Time.deltaTime * 3;
            yield return new WaitForSeconds(0);
        }
        if (starttofadeout)
        {
            yield return new WaitForSeconds(5);
            StartCoroutine(FadeOut());
        }
        done = false;
        goin = false;
    }
    public void OutFade()
    {
        // Stopping all coroutines first keeps a running fade-in or its delayed fade-out from
        // raising alpha against this one.
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }
    IEnumerator FadeOut()
    {

        while (cg.alpha > 0)
        {
            cg.alpha -= Time.deltaTime * 3;
            yield return new WaitForSeconds(0);
        }
        done = false;
        goin = false;
    }
    public void MainM()
    {
        PlayerPrefs.SetInt("From", 0);
        Invoke("LoadtoMain", 0.5f);
        OutFade();
    }
    public void LoadToNextLvl()
    {
        PlayerPrefs.SetInt("From", 1);
        Invoke("LoadtoNext", 0.5f);
        OutFade();
    }
    void LoadtoNext()
    {
        SceneManager.LoadScene(ToNextLvl);
    }
    void LoadtoMain()
    {
        SceneManager.LoadScene("Lvls");
    }
    public void Rate()
    {
        Application.OpenURL("market://details?id=com.example.app");
    }
    public void OpenFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplestudio/");
    }
    public void OpenTwitter()
    {
        Application.OpenURL("https://twitter.com/examplestudio");
    }
}
