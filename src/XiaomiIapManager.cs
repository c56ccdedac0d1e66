/*
 * Starts the app-store service at startup, logs the user in through a nested listener, and then
 * runs the store listener's IAP setup. The chain runs Initialize, then OnInitialized calls Login,
 * then OnLogin invokes the delegate wired to StoreHandler.ConfigureIAP. A PlayerPrefs flag under
 * "rmvd" records a completed purchase: PComp sets it to 1, and Awake reads it to keep the
 * remove-ads button hidden across sessions. Listener callbacks report progress through the shared
 * static Instance's resultText.
 */
using AppStoresSupport;
using UnityEngine;
using UnityEngine.Store;
using UnityEngine.UI;

public class XiaomiIapManager : MonoBehaviour
{
    public Text resultText;
    public GameObject RemoveAdsButton;
    public bool connectn = false;
    int ra;
    public StoreListener StoreHandler;

    public static XiaomiIapManager Instance { get; set; }

    private void Awake()
    {
        // Set before StoreService.Initialize, since every listener callback reaches resultText
        // through Instance.
        Instance = this;
        SampleLoginListener listener = new SampleLoginListener();
        listener.initializeIAP = StoreHandler.ConfigureIAP;
        AppStoreSettings theSettings = Resources.Load<AppStoreSettings>("AppStoreSettings");
        StoreService.Initialize(theSettings.getAppInfo(), listener);
        Debug.Log("Initialized Xiaomi");

        // GetInt returns 0 when the key was never saved, so the button stays visible until PComp
        // runs.
        Instance.ra = PlayerPrefs.GetInt("rmvd");
        if (Instance.ra == 1)
        {
            Instance.RemoveAdsButton.SetActive(false);
        }

    }
    public void PComp()
    {

        PlayerPrefs.SetInt("rmvd", 1);
        ra = 1;
        RemoveAdsButton.SetActive(false);

        Debug.Log("You bought pack3!!");
        resultText.text = "purchasing completed";
    }

    public class SampleLoginListener : MonoBehaviour, ILoginListener
    {
        public System.Action initializeIAP;
        public void OnInitialized()
        {
            Debug.Log("Initialization succeeded.");

            StoreService.Login(this);

            XiaomiIapManager.Instance.resultText.text = "Initialized";

        }

        public void OnInitializeFailed(string message)
        {
            Debug.Log("Initialization failed.");
            XiaomiIapManager.Instance.resultText.text = "Initialization failed";
        }

        public void OnLogin(UserInfo userInfo)
        {
            Debug.Log(string.Format(
                    "Login successful: userId {0}, channel {1}",
                    userInfo.userId,
                    userInfo.channel));
            XiaomiIapManager.Instance.resultText.text = "login succesful";
            initializeIAP.Invoke();
        }

        public void OnLoginFailed(string message)
        {
            Debug.Log("Login failed.");
            XiaomiIapManager.Instance.resultText.text = "Login failed";
        }
    }
}
