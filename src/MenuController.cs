/*
 * Drives the menu scene's three panels (main, level select, loading). On start it resets time
 * scale, shows an ad and banner, hides the locks of unlocked levels based on the saved completion
 * count, then shows the loading panel for five seconds before the main panel. Choosing a level
 * saves its number and, after another five-second loading screen, hides the banner and loads scene
 * index 1. The loading text cycles its dots every 0.4 seconds while the loading panel stays
 * active. The last four methods open external pages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class MenuController : MonoBehaviour {
    public GameObject MainPanel, LevelPanel, LoadingPanel, buttonsParent,locksParent;
    public Text loadingText;
    public ArrayList locks;


	// Use this for initialization
	void Start () {
        // Time scale persists across scene loads, so this undoes any pause left by an earlier
        // scene.
        Time.timeScale = 1;
        GetComponent<AdsManager>().showAdNow();
        GetComponent<AdsManager>().RequestBanner();

        int levelsCompleted = PlayerPrefs.GetInt("LevelsCompleted", 0);

        locks = new ArrayList();
        
        // Lock x is hidden when levelsCompleted >= x, so lock 0 is always hidden. With 2 levels
        // completed, locks 0, 1 and 2 are hidden.
        for (int x = 0; x < locksParent.transform.childCount; x++) {
            Transform t = locksParent.transform.GetChild(x);
            locks.Add(t.gameObject);
            if (levelsCompleted >= x)
            {
                t.gameObject.SetActive(false);
            }
        }
        showLoad();
        Invoke("showMain", 5);
    }
	
	// Update is called once per frame
	void Update () {

	}

    public void loadLevel(int number) {
        // Only this saved "Level" key tells levels apart, since load() always opens scene index 1.
        PlayerPrefs.SetInt("Level", number);
        showLoad();
        Invoke("load", 5f);
    }
    public void showMain() {
        MainPanel.SetActive(true);
        LevelPanel.SetActive(false);
        LoadingPanel.SetActive(false);
        // The loading panel is inactive by now, so the text advances once and no further step is
        // scheduled.
        setLoadingText();
    }

    public void showLoad()
    {
        MainPanel.SetActive(false);
        LevelPanel.SetActive(false);
        LoadingPanel.SetActive(true);
        setLoadingText();
    }

    public void showLevel() {
        MainPanel.SetActive(false);
        LevelPanel.SetActive(true);
        LoadingPanel.SetActive(false);
    }

    public void load() {
        GetComponent<AdsManager>().hideBanner();
        Application.LoadLevel(1);
    }

    void setLoadingText() {
        

        // Text matching none of the four cases stays as it is, but the rescheduling below still
        // runs.
        switch (loadingText.text) {
            case "Loading":
                loadingText.text = "Loading.";
                break;
            case "Loading.":
                loadingText.text = "Loading..";
                break;
            case "Loading..":
                loadingText.text = "Loading...";
                break;
            case "Loading...":
                loadingText.text = "Loading";
                break;
        }
        

        if (LoadingPanel.activeSelf)
        {
            // The chain of self-calls stops once the panel is hidden, as showMain does.
            Invoke("setLoadingText", 0.4f);
        }
    }

    public void likefacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplegamesdev/");
    }

    public void liketwitter()
    {
        Application.OpenURL("https://twitter.com/ExampleGamesDev");
    }

    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.examplegames.offroad1");
    }

    public void more()
    {
        Application.OpenURL("market://search?q=pub:ExampleGames");
    }
}
