/*
 * Runs one level of the driving game: on enable it restores saved cash, shows the chosen vehicle,
 * picks a level and measures its start-to-end distance. Each frame while
 * PlayerControlMove.gameplay is true, it turns the player's distance from the start into a
 * progress bar and score. CompleteDia, reached from PlayerControlMove, and FailDia show the end
 * screens, save the best score and start interstitial ads. A score carries across scene reloads in
 * the static CurrentScore only when isComplete was set by a completed level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BeeAdsSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameplayHandlerScript : MonoBehaviour
{
	public AudioSource[] clicklSound;
	//Menu Button Listeners
	public GameObject Lvls;
	public Transform  player;
	public GameObject Revive;
	public Text       ScoreGameplay;


	//Complete Screen Canvases
	public Text       LevelTextComplete;
	public Text       CurrentScoreCompl;
	public Text       BestScoreCompl;

	//Fail Screen
	public Text CurrentScoreFail;
	public Text BestScoreFail;

	public GameObject playDia, failDia, completeDia;
	public GameObject[] Levels;
	public GameObject[] Cars;
	public GameObject[] CarsFake;

	/// <summary>
	/// Static, so it survives the scene reload done by NextClick; OnEnable zeroes it unless the
	/// previous level was completed.
	/// </summary>
	public static int CurrentScore = 0;
	/// <summary>
	/// Also read by SmoothFollow, which widens the camera view once a level is completed.
	/// </summary>
	public static bool isComplete = false;

	int       currentLevel, previousLevel, bestScore;
	public Transform  StartPoint, EndPoint;
	public Text  currentLvl, nextLvl;
	public Image Bar;
	int distance;
	public int totalDistance;


	public PlayerControlMove plyerControl;

	public Text LevelText;

	public GameObject tyre;
	public GameObject engines;
	public GameObject images1, image2;

	public GameObject MainMenu;
	public GameObject count;

	public GameObject playerFake;

	public Text cashText;
	public Text cashTexM;

	public void playClick()
	{

		if(PlayerPrefs.GetInt("Sound",2)==2)
		{
			clicklSound[0].Play();
			engines.GetComponent<AudioSource>().Play();
		}
		image2.GetComponent<Animator>().enabled=true;
		images1.GetComponent<Animator>().enabled=true;
		tyre.GetComponent<AudioSource>().enabled=false;
		rotationScript.rotateWheel =true;
		count.SetActive(true);
		MainMenu.SetActive(false);
		playerFake.SetActive(false);
	}

	private void Start()
	{
		plyerControl = FindObjectOfType<PlayerControlMove>();
		AdsSDKManager ads = FindObjectOfType<AdsSDKManager>();
		if (ads != null)
		{ 
			// A removeads value of 2 marks ads as removed; any other value, including the default
			// 1, lets the banner show.
			if (PlayerPrefs.GetInt("removeads", 1) != 2)
				ads.showBanner(AdPosition.Bottom);
		}
	}

	void OnEnable()
	{
		int coins = PlayerPrefs.GetInt("UserCash", 0);
		cashText.text = coins.ToString();
		cashTexM.text = coins.ToString();

		rotationScript.rotateWheel =false;

		int busType = PlayerPrefs.GetInt("SelectedBus", 1);

		foreach (GameObject item in Cars) {
			item.SetActive(false);
		}
		foreach (GameObject fakeCar in CarsFake) {
			fakeCar.SetActive(false);
		}
		// SelectedBus is 1-based, so bus 1 uses Cars[0] and CarsFake[0].
		Cars[busType-1].SetActive(true);
		CarsFake[busType-1].SetActive(true);

		if(PlayerPrefs.GetInt("Sound",2)==1)
		{
			foreach (var source in clicklSound) {
				source.enabled=false;
			}
		}
		// Keeps the carried score after a completed level, while a fail or a first run starts from
		// zero; clearing isComplete next makes the carry happen once.
		if (!isComplete)
			CurrentScore = 0;
		isComplete = false;

		ScoreGameplay.text = CurrentScore.ToString ();
		Bar.fillAmount     = 0f;

		int level = PlayerPrefs.GetInt ("Levels", 1);
		LevelText.text= "LEVEL " +level;
		currentLvl.text = "" + level;
		level++;
		nextLvl.text = "" + level;

		// Past level 10 a random layout from 1 to 10 is used, since Random.Range with ints
		// excludes the upper bound.
		if (10 < PlayerPrefs.GetInt ("Levels", 1)) 
		{
			currentLevel = UnityEngine.Random.Range(1, 11);
            
			// A repeat of the previous layout is bumped by one, with 10 wrapped to 7; for example,
			// a repeated 9 becomes 10 and then 7.
			if (previousLevel == currentLevel) 
			{
				currentLevel++;
				if (currentLevel == 10)
					currentLevel = 7;
				if (currentLevel == 1)
					currentLevel = 3;
			}
			foreach (GameObject item in Levels)
				item.SetActive (false);
			Levels [currentLevel-1].SetActive (true);
			previousLevel = currentLevel;
		} 
		else 
		{
			currentLevel = PlayerPrefs.GetInt ("Levels", 1);
			foreach (GameObject item in Levels)
				item.SetActive (false);
			Levels [currentLevel-1].SetActive (true);
			previousLevel = currentLevel;
		}

		// Each level object must have its start marker as child 0 and its end marker as child 1.
		StartPoint    = Levels[currentLevel - 1].transform.GetChild(0);
		EndPoint      = Levels[currentLevel - 1].transform.GetChild(1);
		totalDistance = (int)(Vector3.Distance (StartPoint.position, EndPoint.position));
	}
		
	void Update () 
	{
		if (PlayerControlMove.gameplay)
		{
			distance = (int)(Vector3.Distance (StartPoint.position, player.position));
			// Fraction of the straight-line distance covered; for example, 50 of 200 units fills a
			// quarter of the bar.
			Bar.fillAmount = 1f / totalDistance * distance;
			// Adds this level's distance to the score carried from earlier completed levels.
			currentScoreFinal = distance + CurrentScore;
			ScoreGameplay.text = currentScoreFinal.ToString();
		}
	}

	public void CompleteDia()
	{
		rotationScript.rotateWheel =false;
		if(PlayerPrefs.GetInt("Vibrate",2)==2)
		{
			Handheld.Vibrate ();
		}
		Lvls.SetActive (false);
		Debug.Log ("Complete");
		// Makes the next OnEnable keep CurrentScore and switches SmoothFollow to its completion
		// view.
		isComplete = true;
		if (currentScoreFinal > PlayerPrefs.GetInt ("BestScore"))
			PlayerPrefs.SetInt ("BestScore", currentScoreFinal);
		
		int level = PlayerPrefs.GetInt ("Levels", 1);
		LevelTextComplete.text = "LEVEL " + (level) + " CLEARED";
		CurrentScoreCompl.text = currentScoreFinal.ToString ();
		CurrentScore            = currentScoreFinal;
		level++;
		// Advances saved progress, so the next scene load picks the following level.
		PlayerPrefs.SetInt ("Levels",level);
		BestScoreCompl.text = "BEST :" + PlayerPrefs.GetInt ("BestScore",0);
		completeDia.SetActive (true);

		StartCoroutine (showAd ());

	}

	public void NextClick()
	{
		if(PlayerPrefs.GetInt("Sound",2)==2)
		{
			clicklSound[0].Play();
		}
		// Reloads the current scene by build index, which re-runs OnEnable with the new level and
		// the carried score.
		SceneManager.LoadSceneAsync (Application.loadedLevel);

	}

	//Fail Screen
	int currentScoreFinal;

	/// <summary>
	/// Static fail counter kept across scene reloads; ads show on even counts, so the first, third,
	/// fifth fail and so on get one.
	/// </summary>
	static int failAd; 
	public void FailDia()
	{
		if(PlayerPrefs.GetInt("Vibrate",2)==2)
		{
			Handheld.Vibrate ();
		}
		Lvls.SetActive (false);
		Debug.Log ("Fail");
		// Clearing isComplete makes the next OnEnable reset the score to zero.
		isComplete = false;

		Revive.SetActive (false);

		if (currentScoreFinal > PlayerPrefs.GetInt ("BestScore"))
			PlayerPrefs.SetInt ("BestScore", currentScoreFinal);

		CurrentScoreFail.text = currentScoreFinal.ToString ();
		CurrentScore            = currentScoreFinal;
		BestScoreFail.text = "BEST :" + PlayerPrefs.GetInt ("BestScore",0);

		failDia.SetActive (true);

		Invoke ("failSound", 2f);

		if (failAd % 2 == 0) {
			StartCoroutine (showAdFail ());
		}
		failAd++;

	}

	void failSound()
	{
		if(PlayerPrefs.GetInt("Sound",2)==2)
		{
			clicklSound[1].Play();
		}
	}

	//Restart Button
	public void RestartClick()
	{
		if(PlayerPrefs.GetInt("Sound",2)==2)
		{
			clicklSound[0].Play();
		}
       SceneManager.LoadSceneAsync (Application.loadedLevel);

	}

	//Back Button

	public void backClick()
	{
		if(PlayerPrefs.GetInt("Sound",2)==2)
		{
			clicklSound[0].Play();
		}
		SceneManager.LoadSceneAsync ("MainMenu");
		StartCoroutine ("showAd");
	}


	IEnumerator showAdFail()
	{
		yield return new WaitForSeconds(0.4f);
		AdsSDKManager ads = FindObjectOfType<AdsSDKManager>();
		if (ads != null)
		{ 
			if (PlayerPrefs.GetInt("removeads", 1) != 2)
				ads.ShowAdd();
		}
	}

	IEnumerator showAd()
	{
		yield return new WaitForSeconds(0);
		AdsSDKManager ads = FindObjectOfType<AdsSDKManager>();
		if (ads != null)
		{ 

			if (PlayerPrefs.GetInt("removeads", 1) != 2)
			{    
				ads.ShowAdd();
				Debug.Log("Adtrue-showrewardvideo");
			}
		}
	}
}
