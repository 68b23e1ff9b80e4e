using UnityEngine;

/// <summary>
/// Class shows the banner on the menu and interstitials outside of running games.
/// </summary>
public class AdMobManager : MonoBehaviour {
    public AdMobPlugin admob;
	GameController gameController;

    // BannerView ad unit ID.
    const string AD_UNIT_ID =
        "YOUR_BANNER_AD_UNIT_ID";
    
    // InterstitialView ad unit ID.
    const string INTERSTITIAL_ID =
        "YOUR_INTERSTITIAL_AD_UNIT_ID";

    int scene;
    float InterstitialTimer;

    public static bool created = false;
    /// <summary>
    /// The static flag keeps one instance alive across scene loads. Later copies from reloaded
    /// scenes destroy themselves.
    /// </summary>
    void Awake()
    {
        if (!created)
        {
            // this is the first instance - make it persist
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }
        else
        {
            // this must be a duplicate from a scene reload - DESTROY!
            Destroy(this.gameObject);
        }
        admob = GetComponent<AdMobPlugin>();
    }
    
    // Use this for initialization
    void Start () 
    {
        // The banner is created hidden. Update shows it only on scene 0, the menu.
        admob.CreateBanner(AD_UNIT_ID, AdMobPlugin.AdSize.SMART_BANNER
            , true, INTERSTITIAL_ID, false);
        admob.RequestAd();
        admob.HideBanner();
        admob.RequestInterstitial();
        InterstitialTimer = 0;
    }
    
	// Update is called once per frame
	void Update () 
    {
        scene = Application.loadedLevel;
        InterstitialTimer -= Time.deltaTime;
        // Clamped at zero so the countdown does not keep growing negative while no interstitial is
        // due.
        if(InterstitialTimer <= 0)
        {
            InterstitialTimer = 0;
        }
        if (scene == 0)
        {
            admob.ShowBanner();
        }
        else
        {
            admob.HideBanner();
            gameController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
            // Outside a running game, an interstitial is shown at most once every 7 seconds.
            if(gameController.gameState != GameController.GameState.InProgress && InterstitialTimer <= 0)
            {
                admob.ShowInterstitial();
                InterstitialTimer = 7;
            }
        }
        
    }
    
    void OnEnable() 
    {
        // The event is static, so the handler is removed on disable to keep it from outliving this
        // object.
        AdMobPlugin.InterstitialLoaded += HandleInterstitialLoaded;
    }
    
    void OnDisable() 
    {
        AdMobPlugin.InterstitialLoaded -= HandleInterstitialLoaded;
    }
    
    void HandleInterstitialLoaded()
    {
        admob.OnAdLoaded();
    }
    
    void OnAdClosed()
    {
        admob.RequestAd();
    }
    
    void OnInterstitialClosed()
    {
        admob.RequestInterstitial();
    }
}
