/*
 * Runs one timed checkpoint level in Unity. Start reads the level number and progress from
 * PlayerPrefs, activates only the stage child whose name parses to level+1, collects that stage's
 * checkpoints in child order and leaves just the first visible. After a three-second loading
 * screen it enables the RCCCarChange component on the main camera. The clock runs only once
 * ShowGamePanel sets isGameStarted. From then on, Update counts time down and treats a checkpoint
 * as passed once its GameObject is inactive, then reveals the next one. The panel methods switch
 * the visible UI panel, and odd levels play a slow-motion camera flash on each pass.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour
{
    public GameObject Stages;
	public GameObject car;
	public GameObject GamePanel, PausePanel, GameCompletePanel, GameoverPanel,LoadingPanel,ObjectivePanel;
    public GameObject MainCam, ScreenshotCam;
    public Image screenshotImage;
    public AudioSource cameraSound;
	public Text timerText, checkPointsText, objectiveText,loadingText;
	
	private float timeRemaining;
	private float totalTime;
	/// <summary>
	/// While checkPointsDone is below the checkpoint count, the entry at that index is the
	/// checkpoint currently expected.
	/// </summary>
	private ArrayList CheckPointsList;
	private int LevelsCompleted, LevelNumber;
	private int totalNumberOfCheckPoints;
	private int checkPointsDone;
	private bool isLevelComplete;
	private bool isGameOver;
    private bool isGameStarted;

	// Use this for initialization
	void Start ()
    {
        GetComponent<AdsManager>().showAdNow();
		//Hide All Panels
		GamePanel.SetActive(false);
		PausePanel.SetActive(false);
		GameCompletePanel.SetActive(false);
		GameoverPanel.SetActive(false);
        ObjectivePanel.SetActive(false);
		//Init
		ShowLoading();
        // Invoke delays use scaled time, so both calls wait longer if timeScale is lowered.
        Invoke("HideLoading",3);
        Invoke("showSelectCar", 3);
		isGameOver = false;
        isGameStarted = false;
		isLevelComplete = false;
		checkPointsDone = 0;
		totalNumberOfCheckPoints = 0;
		//Get Level Number
		LevelNumber = PlayerPrefs.GetInt("Level",0);
		//Get Levels Complete Number
		LevelsCompleted = PlayerPrefs.GetInt("LevelsCompleted",0);
        //Set Objective
        if (LevelNumber % 2 == 0)
            objectiveText.text = "How Fast Can You Pass Through All Checkpoints";
        else
            objectiveText.text = "Pass All Security Cameras & Get Noticed";
		//Set Game TIme
		totalTime = 90 + LevelNumber*30;
		timeRemaining = totalTime;
		//Create CheckPoints List
		CheckPointsList = new ArrayList();
		//Show Stage
		foreach(Transform child in Stages.transform)
		{
            //Active the current level
            if (int.Parse(child.gameObject.name) == LevelNumber + 1)
            {
                child.gameObject.SetActive(true);
                //Go through all check points
                foreach (Transform check in child)
                {
                    totalNumberOfCheckPoints++;
                    CheckPointsList.Add(check.gameObject);
                    //Hide all check points
                    if (totalNumberOfCheckPoints > 1)
						check.gameObject.SetActive(false);
				}
			}
			//Hide not the current level
            else
            {
				child.gameObject.SetActive(false);
			}
		}
	}

    public void showSelectCar()
    {
        GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
        // The component is found through the object tagged MainCamera, so such an object with
        // RCCCarChange must exist.
        cam.GetComponent<RCCCarChange>().enabled = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
		//if level is Complete or Failed then exit
		if(isLevelComplete || isGameOver || (!isGameStarted))
        {
			return;
		}
		//UPdate TIme
		timeRemaining -= Time.deltaTime;
		// The float is cast before dividing. For example, 75.38 s gives minutes 1, seconds 15 and
		// fraction 38, shown as "01:15:38".
		int minutes = (int)timeRemaining / 60;
		int seconds = (int)timeRemaining % 60;
		int fraction = (int)((decimal)timeRemaining % 1 * 100);
		//Show Time
		timerText.text = minutes.ToString("D2")+":"+seconds.ToString("D2")+":"+fraction.ToString("D2");
		//SHow Check Points
		checkPointsText.text = checkPointsDone+"/"+totalNumberOfCheckPoints;
		//Check for game Over
		if(timeRemaining<=0)
        {
			isGameOver = true;
			GamePanel.SetActive(false);
			ShowGameOver();
			return;
		}
		//Check for level complete
		if(checkPointsDone==totalNumberOfCheckPoints)
        {
			isLevelComplete = true;
			GamePanel.SetActive(false);
			Invoke("ShowGameComplete",1);
			//Store Data
			if(LevelNumber+1 > LevelsCompleted)
				PlayerPrefs.SetInt("LevelsCompleted",LevelNumber+1);
		}
		//Check cehckpoints
		else
        {
			//Get Current Check Point
			GameObject currentCheckPoint = (GameObject)CheckPointsList[checkPointsDone];
			//Check if trigger is disabled
			if(currentCheckPoint.activeSelf==false)
            {
				//Increase checkpoints
				checkPointsDone++;
				//Active Next check point
				if(checkPointsDone<totalNumberOfCheckPoints)
                {
					GameObject nextCheckPoint = (GameObject)CheckPointsList[checkPointsDone];
					nextCheckPoint.SetActive(true);
				}
                // On odd levels, the security-camera objective, every pass triggers the flash,
                // including the last one.
                if (LevelNumber%2!=0)
                    screenshotAnimation();
            }
		}
	}
    public void showObjective()
    {
        ObjectivePanel.SetActive(true);
        GamePanel.SetActive(false);
        PausePanel.SetActive(false);
        GameCompletePanel.SetActive(false);
        GameoverPanel.SetActive(false);
        LoadingPanel.SetActive(false);
    }

    public void ShowGamePanel()
    {
        // Restores normal speed after a pause, which set timeScale to 0.
        Time.timeScale = 1;
        isGameStarted = true;
        ObjectivePanel.SetActive(false);
        GamePanel.SetActive(true);
        PausePanel.SetActive(false);
        GameCompletePanel.SetActive(false);
        GameoverPanel.SetActive(false);
        LoadingPanel.SetActive(false);
    }
    public void ShowLoading()
    {
        LoadingPanel.SetActive(true);
        setLoadingText();
    }
    public void HideLoading()
    {
        LoadingPanel.SetActive(false);
    }
	public void ShowPause()
    {
        GetComponent<AdsManager>().showAdNow();
        // With timeScale at 0, deltaTime is zero, so the timer stops and Invoke-based calls wait.
        Time.timeScale = 0;
		GamePanel.SetActive(false);
		PausePanel.SetActive(true);
		GameCompletePanel.SetActive(false);
		GameoverPanel.SetActive(false);
		LoadingPanel.SetActive(false);
    }
	public void ShowGameComplete()
    {
        GamePanel.SetActive(false);
		PausePanel.SetActive(false);
		GameCompletePanel.SetActive(true);
		GameoverPanel.SetActive(false);
		LoadingPanel.SetActive(false);
    }
	public void ShowGameOver()
    {
        GamePanel.SetActive(false);
		PausePanel.SetActive(false);
		GameCompletePanel.SetActive(false);
		GameoverPanel.SetActive(true);
		LoadingPanel.SetActive(false);
	}

    public void screenshotAnimation()
    {
        MainCam.SetActive(false);
        ScreenshotCam.SetActive(true);
        ScreenshotCam.GetComponent<Camera>().enabled=true;
        screenshotImage.color = new Color(1, 1, 1, 1);
        // Slows the game to a tenth of normal speed while the white overlay fades.
        Time.timeScale = 0.1f;
        hideColor();
        cameraSound.Play();
        screenshotImage.gameObject.SetActive(true);
    }
    /// <summary>
    /// Lowers alpha by 0.05 per step, with steps 0.025 s of scaled time apart. Starting from 1, it
    /// takes about 20 steps, roughly 0.5 s scaled or 5 real seconds at timeScale 0.1, before it
    /// restores speed and the main camera.
    /// </summary>
    void hideColor()
    {
        print(screenshotImage.color.a);
        if (screenshotImage.color.a > 0)
        {
            Color m_color = screenshotImage.color;
            m_color.a -= 0.05f;
            screenshotImage.color = m_color;
            Invoke("hideColor", 0.025f);
        }
        else
        {
            Time.timeScale = 1;
            MainCam.SetActive(true);
            ScreenshotCam.SetActive(false);
            screenshotImage.gameObject.SetActive(false);
        }
    }
	//Buttons FUnctions
	public void reload()
    {
		// Reloading the scene reruns Start, which resets all of this state.
		Application.LoadLevel(Application.loadedLevel);
	}
	public void home()
    {
		Application.LoadLevel(0);
	}
	public void loadNext()
    {
        // Stores the next level number before reloading, so that Start reads it.
        PlayerPrefs.SetInt("Level", LevelNumber + 1);
        reload();
    }
	public void more()
    {
		Application.OpenURL("market://search?q=pub:SydeFen");
	}
    /// <summary>
    /// Cycles "Loading" through zero to three dots every 0.4 s while the loading panel is active.
    /// Any other text is left as it is but still rescheduled.
    /// </summary>
    private void setLoadingText()
    {
        if (loadingText.text == "Loading")
            loadingText.text = "Loading.";
        else if (loadingText.text == "Loading.")
            loadingText.text = "Loading..";
        else if (loadingText.text == "Loading..")
            loadingText.text = "Loading...";
        else if (loadingText.text == "Loading...")
            loadingText.text = "Loading";

        if(LoadingPanel.activeSelf)
         Invoke("setLoadingText",0.4f);

    }
}
