/*
 * Runs a gift-catching game as a state machine. Start sets up preferences, ads and the main menu.
 * Button handlers such as FreshStart, Continue, Ok and TryAgain switch State to Game and reset the
 * level counters. Update then spawns boxes at random intervals and counts down the timer until the
 * gift target is met or time runs out. Level, GiftNum, GiftTargetNum, MissedNum and TimeLeft are
 * static, so other scripts such as KillY change them directly and then call UpdateGameGUIOnce to
 * refresh the labels. Progress and audio options persist in the PlayerPrefs keys Level, Music,
 * SoundFX and optContinue.
 */
using System;
using UnityEngine;


[RequireComponent (typeof (AudioSource))]
public class Game : MonoBehaviour
{

	//Game states
    public enum GameState
    {
        MainMenu,Game,Pause,LevelComplete,LevelLost,TrophyRoom,LastLevelContinue,Options
    }
    /// <summary>
    /// Only the Game value drives spawning and the countdown in Update; any other value makes
    /// Update pause the music object each frame instead.
    /// </summary>
    public GameState State;

    //meshes
    public Camera MainMenuCam;
    public GameObject MainMenuGUI;
    public GameObject GameGUI;
	public GameObject LevelEndMenu;

	public GameObject LastLevelContinue;
	public GameObject OptionsMenu;
	public AudioClip[] LevelEndSounds;
    public GameObject Box;
    public AudioClip[] audioFX;
    public GameObject FireWorks;


    //Level
    public static int Level=1;
	/// <summary>
	/// Seconds left in the current level; each level-start method overwrites it, and Update counts
	/// it down.
	/// </summary>
	public static float TimeLeft = 10f;
    public static float RushTimeLeft = 10f;
    /// <summary>
    /// Time.time at which the next box spawns; it starts at 0, so the first box appears on the
    /// first frame in Game state.
    /// </summary>
    private float nextFire;
    /// <summary>
    /// Delay before the next spawn; Update replaces it with a random 0.6 to 1.6 seconds after each
    /// box.
    /// </summary>
    public float fireRate= 1f;
    /// <summary>
    /// Suffix for spawned box names; level starts reset it to 0, so names repeat across levels.
    /// </summary>
    int BoxNameID=1;
	/// <summary>
	/// Gifts caught this level; the level is won once this reaches GiftTargetNum while time
	/// remains.
	/// </summary>
	public static int GiftNum;
	public static int GiftTargetNum;
	public static int MissedNum;
	public UILabel giftsNum;
	public UILabel missedNum;
	public UILabel timeLeftNum;
	public UILabel levelEndMsg;
	public UILabel levelEndHeadlineMsg;
	public UILabel giftsCollectedNum;
	public UILabel giftsMissedNum;
    public UILabel rushTimeLeftNum;
	public GameObject tryAgainButton;
	public GameObject okButton;

    //PowerUps
    public float t = 1f;
    /// <summary>
    /// While true, Update counts down RushTimeLeft and shows its label; it is cleared when that
    /// time runs out or a level ends.
    /// </summary>
    public bool RushMode = false;
    //Twitter
    string  Address = "https://twitter.com/intent/tweet";

    //LastLevel
    public UILabel lastLevelNum;
	
	//AD
	public GameObject AD;

    // Use this for initialization
    void Start()
    {
        // Requested at startup so MainMenu can show it later if it has loaded by then.
        AdMobAndroid.requestInterstital("ADMOB_INTERSTITIAL_ID");
		//Log statistic
        StartCoroutine(Web.Log("GameStart", "GameStart", SystemInfo.deviceUniqueIdentifier));
        SetQuality();
      	State=GameState.MainMenu;
		MainMenuCam.enabled=true;
		MainMenuGUI.SetActive(true);
		GameGUI.SetActive(false);
		//PlayerPrefs
		if(!PlayerPrefs.HasKey("Level")){
			// Defaults are written only when a key is absent, so saved progress and options
			// survive restarts; Music and SoundFX default to on (1).
			PlayerPrefs.SetInt("Level", Level);
			Debug.Log ("Set Level in player prefs to " + Level);
    	}
        if(!PlayerPrefs.HasKey("Music")){
			PlayerPrefs.SetInt("Music", 1);
    	}
        if(!PlayerPrefs.HasKey("SoundFX")){
			PlayerPrefs.SetInt("SoundFX", 1);
    	}
		//prepare new level
		GiftNum=0;
		MissedNum=0;
	    // Example: with the initial Level 1 and TimeLeft 10 this gives 1*2+10 = 12 seconds and a
	    // target of 5 gifts; later level starts recompute TimeLeft with their own formula.
	    TimeLeft = Level * 2 + TimeLeft;
		GiftTargetNum = 5 * Level;
		 
		//Screen never goes to sleep
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		
		
		
		// initialize AdMob
		AdMobAndroid.init( "ADMOB_PUBLISHER_ID" );
		AdMobAndroid.createBanner(AdMobAndroidAd.phone320x50, AdMobAdPlacement.BottomCenter);
		// Main menu music follows the Music preference; MainMenu reapplies this after the options
		// may have changed it.
		if (PlayerPrefs.GetInt ("Music") == 0){
			MainMenuGUI.GetComponent<AudioSource>().mute=true;
		}
		else{
			MainMenuGUI.GetComponent<AudioSource>().mute=false;
		}

        
     }

    /// <summary>
    /// Lowers rendering cost: no antialiasing, no shadow cascades, shadows limited to 70 units, and
    /// the frame rate not tied to vsync.
    /// </summary>
    void SetQuality(){

        //Antialiasing off
        QualitySettings.antiAliasing = 0;
        //Shadow cascades off
        QualitySettings.shadowCascades = 0;
        //Shadow view distance
        QualitySettings.shadowDistance = 70.0f;
        //Vsync off
        QualitySettings.vSyncCount = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (State == GameState.Game){
			// Spawns a box whenever the scheduled time passes, then picks a new random interval,
			// so boxes arrive every 0.6 to 1.6 seconds.
			if (Time.time > nextFire ){
		         nextFire = Time.time + fireRate;
				 // Boxes drop from a random x between -1.25 and 1.25 at height 1.5.
				 GameObject newbox = Instantiate (Box, new Vector3 (UnityEngine.Random.Range (-1.25f, 1.25f), 1.5f, 0), transform.rotation) as GameObject;
				 newbox.name = "Box_" + BoxNameID++;
				 // The spawn sound gets a slightly random pitch and plays only when SoundFX is 1.
				 GetComponent<AudioSource>().clip = audioFX[0];
				 GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(0.9f,1.1f);
				 if(PlayerPrefs.GetInt("SoundFX")==1) GetComponent<AudioSource>().Play();
		         fireRate = UnityEngine.Random.Range(0.6f,1.6f);
 		         }
			//Time Left
			if (TimeLeft > 0  && State == GameState.Game) 
				{
				TimeLeft-= Time.deltaTime;
				// The label shows whole seconds truncated toward zero, so 4.7 displays as 4.
				timeLeftNum.text = ((int)TimeLeft).ToString();
				}
            // The else branch also runs whenever RushMode is false, hiding the label every frame;
            // once RushTimeLeft drops to 0 or below, RushMode is switched off.
            if (RushTimeLeft > 0 && State == GameState.Game && RushMode)
            {
                rushTimeLeftNum.gameObject.SetActive(true);
                RushTimeLeft -= Time.deltaTime;
                rushTimeLeftNum.text = "Rush Mode : "+((int)RushTimeLeft).ToString();
            }
            else
            {
                rushTimeLeftNum.gameObject.SetActive(false);
                RushMode = false;
            }
			//Level Complete
			if (GiftNum >= GiftTargetNum && TimeLeft>0)
			{
                // Win: the target is reached with time left. Changing State stops spawning from
                // the next frame, and saving Level+1 makes Continue resume at the next level. With
                // SoundFX off, the end menu gets no clip.
                t = 1.0f;
                RushMode = false;
				State=GameState.LevelComplete;
				if(PlayerPrefs.GetInt("SoundFX")==1) LevelEndMenu.GetComponent<AudioSource>().clip = LevelEndSounds[0];
				else LevelEndMenu.GetComponent<AudioSource>().clip = null;
                Instantiate(FireWorks,FireWorks.transform.position,Quaternion.identity);
                DeleteRemainingBoxes();
                GameGUI.SetActive(false);
                MainMenuCam.enabled = true;
				LevelEndMenu.SetActive(true);
				giftsCollectedNum.text = GiftNum.ToString();
				giftsMissedNum.text = MissedNum.ToString();
				levelEndHeadlineMsg.text="Congratulations!";
				levelEndMsg.text="Level " + Level +" Completed!";
				okButton.SetActive(true);
				tryAgainButton.SetActive(false);
				PlayerPrefs.SetInt("Level",Level+1);
			}
			//Game Over
			if (TimeLeft <= 0)
			{
                // Lose: time ran out. A win needs TimeLeft above 0, so both branches cannot fire
                // in one frame. Saving the current Level lets Continue retry it.
                t = 1.0f;
                RushMode = false;
                State=GameState.LevelLost;
				if(PlayerPrefs.GetInt("SoundFX")==1) LevelEndMenu.GetComponent<AudioSource>().clip = LevelEndSounds[1];
				else LevelEndMenu.GetComponent<AudioSource>().clip = null;
                DeleteRemainingBoxes();
                GameGUI.SetActive(false);
                MainMenuCam.enabled = true;
                LevelEndMenu.SetActive(true);
				okButton.SetActive(false);
				tryAgainButton.SetActive(true);
				giftsCollectedNum.text = GiftNum.ToString();
				giftsMissedNum.text = MissedNum.ToString();
				levelEndHeadlineMsg.text="Out of time!";
				levelEndMsg.text="Try again!";
			PlayerPrefs.SetInt("Level",Level);
			}
			
		}
		else{
			//Music Man
			GameObject.Find("MusicMan").GetComponent<AudioSource>().Pause();
		}



    }

	/// <summary>
	/// Destroys every object tagged Boxes so none carry over into the end menu or the next level.
	/// </summary>
	public void DeleteRemainingBoxes(){
		GameObject[] boxes = GameObject.FindGameObjectsWithTag ("Boxes");
		for (int i = 0; i < boxes.Length; i++) {
			Destroy (boxes[i].gameObject);
		}
	}
	
	/// <summary>
	/// Refreshes the gift and missed labels, for example "3/10" and "2". The counters change
	/// elsewhere, so callers invoke this after each change.
	/// </summary>
	public void UpdateGameGUIOnce(){
			giftsNum.text = GiftNum.ToString() + "/" + GiftTargetNum.ToString();
			missedNum.text = MissedNum.ToString();
	}
	
	/// <summary>
	/// Shows the interstitial only if it has loaded, then returns to the menu, hides the end,
	/// continue and options panels, and reapplies the Music preference.
	/// </summary>
	public void MainMenu(){
		
		
		
		if(AdMobAndroid.isInterstitalReady()) AdMobAndroid.displayInterstital();
		State = GameState.MainMenu;
        MainMenuCam.enabled = true;
		MainMenuGUI.SetActive(true);
		LevelEndMenu.SetActive(false);
		LastLevelContinue.SetActive(false);
		OptionsMenu.SetActive(false);
		if (PlayerPrefs.GetInt ("Music") == 0){
			MainMenuGUI.GetComponent<AudioSource>().mute=true;
		}
		else{
			MainMenuGUI.GetComponent<AudioSource>().mute=false;
		}
	}
	
	/// <summary>
	/// Switches to TrophyRoom with the menu camera and GUI on, and logs the visit.
	/// </summary>
	public void TrophyRoom(){
		State=GameState.TrophyRoom;
		MainMenuCam.enabled=true;
		MainMenuGUI.SetActive(true);
		//Log statistic
		StartCoroutine(Web.Log("Input", "TrophyRoom", SystemInfo.deviceUniqueIdentifier ));
	}

	/// <summary>
	/// With saved progress, this resumes directly when optContinue is 1 or otherwise shows the
	/// continue prompt with the saved level. Without a saved Level key it starts from level 1.
	/// </summary>
	public void StartFromLast(){
		if (PlayerPrefs.HasKey("Level")){
			if (PlayerPrefs.GetInt("optContinue") == 1) Continue();
			else {
				Level = PlayerPrefs.GetInt("Level");
				lastLevelNum.text=Level + " ?";
				State=GameState.LastLevelContinue;
				MainMenuGUI.SetActive(false);
				LastLevelContinue.SetActive(true);
			}
		}
		else FreshStart();
	}
	
	/// <summary>
	/// Stores auto-continue so later StartFromLast calls skip the prompt, then continues.
	/// </summary>
	public void AlwaysYes(){
		PlayerPrefs.SetInt("optContinue",1);
		//Log statistic
		StartCoroutine(Web.Log("Input","Always Auto Continue On", SystemInfo.deviceUniqueIdentifier ));
		Continue();
	}
	/// <summary>
	/// Starts the level saved in PlayerPrefs. Example: saved Level 3 gives TimeLeft 3*5*1.2+10 = 28
	/// seconds and a target of 15 gifts.
	/// </summary>
	public void Continue(){
		State = GameState.Game;
		MainMenuCam.enabled=false;
		MainMenuGUI.SetActive(false);
		LastLevelContinue.SetActive(false);
		GameGUI.SetActive(true);
		//prepare new level
		BoxNameID=0;
		Level = PlayerPrefs.GetInt("Level");
		GiftNum=0;
		MissedNum=0;
	    TimeLeft = Level * 5 * 1.2f + 10;
		GiftTargetNum = 5 * Level;
		UpdateGameGUIOnce();

		//Music Man
		if (PlayerPrefs.GetInt("Music")==1) GameObject.Find("MusicMan").GetComponent<AudioSource>().Play();

		//Log statistic
		StartCoroutine(Web.Log("Input","Play", SystemInfo.deviceUniqueIdentifier ));
		StartCoroutine(Web.Log("LevelStart", Level.ToString(), SystemInfo.deviceUniqueIdentifier));
	}
	/// <summary>
	/// Same setup as Continue but always from level 1: 1*5*1.2+10 = 16 seconds for 5 gifts. The
	/// saved Level preference changes only when the level ends.
	/// </summary>
	public void FreshStart(){
		State = GameState.Game;
		MainMenuCam.enabled=false;
		MainMenuGUI.SetActive(false);
		LastLevelContinue.SetActive(false);
		GameGUI.SetActive(true);
		//prepare new level
		BoxNameID=0;
		Level = 1;
		GiftNum=0;
		MissedNum=0;
		TimeLeft = Level * 5 * 1.2f + 10;
		GiftTargetNum = 5 * Level;
		UpdateGameGUIOnce();
		//Music Man
		if (PlayerPrefs.GetInt ("Music") == 1) GameObject.Find("MusicMan").GetComponent<AudioSource>().Play();

		//Log statistic
		StartCoroutine(Web.Log("Input","Play", SystemInfo.deviceUniqueIdentifier ));
		StartCoroutine(Web.Log("LevelStart", Level.ToString(), SystemInfo.deviceUniqueIdentifier));

	}

	/// <summary>
	/// Opens the options panel and sets each toggle label from its preference. The labels are found
	/// by object name, so the panel is activated first to make ContinueCHBOX, MusicCHBOX and
	/// SoundCHBOX findable.
	/// </summary>
	public void Options(){
		State = GameState.LastLevelContinue;
		MainMenuGUI.SetActive(false);
		OptionsMenu.SetActive(true);
		//Set up GUI sprites for buttons
		if (PlayerPrefs.GetInt ("optContinue")==1) GameObject.Find ("ContinueCHBOX").GetComponent<UILabel>().text="On";else GameObject.Find ("ContinueCHBOX").GetComponent<UILabel>().text="Off";
		if (PlayerPrefs.GetInt ("Music")==1) GameObject.Find ("MusicCHBOX").GetComponent<UILabel>().text="On";else GameObject.Find ("MusicCHBOX").GetComponent<UILabel>().text="Off";
		if (PlayerPrefs.GetInt ("SoundFX")==1) GameObject.Find ("SoundCHBOX").GetComponent<UILabel>().text="On"; else GameObject.Find ("SoundCHBOX").GetComponent<UILabel>().text="Off";
	}

	/// <summary>
	/// Advances Level in memory and restarts play. Example: Level 2 gives 2*5*1.2+10 = 22 seconds
	/// for 10 gifts.
	/// </summary>
	public void Ok(){
		//Next level!
		Level++;
		State = GameState.Game;
		MainMenuCam.enabled=false;
		MainMenuGUI.SetActive(false);
		GameGUI.SetActive(true);
		LevelEndMenu.SetActive(false);
		//prepare new level
		BoxNameID=0;
		GiftNum=0;
		MissedNum=0;
	    TimeLeft = Level * 5 * 1.2f + 10;
		GiftTargetNum = 5 * Level;
		UpdateGameGUIOnce();
		//Music Man
		if (PlayerPrefs.GetInt("Music")==1) GameObject.Find("MusicMan").GetComponent<AudioSource>().Play();
		//Log statistic
		StartCoroutine(Web.Log("Input","Ok", SystemInfo.deviceUniqueIdentifier ));
		StartCoroutine(Web.Log("LevelStart", Level.ToString(), SystemInfo.deviceUniqueIdentifier));
	}
	/// <summary>
	/// Replays the current Level with fresh counters and the same time and target formula.
	/// </summary>
	public void TryAgain(){
		State = GameState.Game;
		MainMenuCam.enabled=false;
		MainMenuGUI.SetActive(false);
		GameGUI.SetActive(true);
		LevelEndMenu.SetActive(false);
		//prepare new level
		BoxNameID=0;
		GiftNum=0;
		MissedNum=0;
		TimeLeft =  Level * 5 * 1.2f + 10;
		GiftTargetNum = 5 * Level;
		UpdateGameGUIOnce();
		//Music Man
		if (PlayerPrefs.GetInt("Music")==1) GameObject.Find("MusicMan").GetComponent<AudioSource>().Play();
		//Log statistic
		StartCoroutine(Web.Log("Input", "TryAgain", SystemInfo.deviceUniqueIdentifier ));
		StartCoroutine(Web.Log("LevelStart", Level.ToString(), SystemInfo.deviceUniqueIdentifier));
	}

	/// <summary>
	/// Flips between 0 and 1; any value other than 1, including a missing key (read as 0), becomes
	/// 1.
	/// </summary>
	public void optContinue(){
		if (PlayerPrefs.GetInt ("optContinue") == 1) {
				PlayerPrefs.SetInt ("optContinue", 0);
				(GameObject.Find ("ContinueCHBOX").GetComponent<UILabel>()).text="Off";
				StartCoroutine(Web.Log("Option:AutoContinue","Off", SystemInfo.deviceUniqueIdentifier ));
		}

		else {
			PlayerPrefs.SetInt ("optContinue", 1);
			(GameObject.Find ("ContinueCHBOX").GetComponent<UILabel>()).text="On";
			StartCoroutine(Web.Log("Option:AutoContinue","On", SystemInfo.deviceUniqueIdentifier ));
		}
	}

	/// <summary>
	/// Only stores the flag and label. Playing audio is muted or started the next time MainMenu or
	/// a level start reads the flag.
	/// </summary>
	public void optMusic(){
		if (PlayerPrefs.GetInt ("Music") == 1) {
				//Mute Music
				PlayerPrefs.SetInt ("Music", 0);
				(GameObject.Find ("MusicCHBOX").GetComponent<UILabel>()).text="Off";
				StartCoroutine(Web.Log("Option:Music","Off", SystemInfo.deviceUniqueIdentifier ));
		}
		else {
				//Unmute Music
				PlayerPrefs.SetInt ("Music", 1);
				(GameObject.Find ("MusicCHBOX").GetComponent<UILabel>()).text="On";
				StartCoroutine(Web.Log("Option:Music","On", SystemInfo.deviceUniqueIdentifier ));
		}
	}
	/// <summary>
	/// Update and the level-end code read SoundFX each time, so the change applies to the next
	/// effect.
	/// </summary>
	public void optSoundFX(){
		if (PlayerPrefs.GetInt ("SoundFX") == 1) {
				//Mute SoundFX
				PlayerPrefs.SetInt ("SoundFX", 0);
				(GameObject.Find ("SoundCHBOX").GetComponent<UILabel>()).text="Off";
				StartCoroutine(Web.Log("Option:Sound","Off", SystemInfo.deviceUniqueIdentifier ));
		}
		else {
				//Unmute SoundFX
				PlayerPrefs.SetInt ("SoundFX", 1);
				(GameObject.Find ("SoundCHBOX").GetComponent<UILabel>()).text="On";
				StartCoroutine(Web.Log("Option:Sound","On", SystemInfo.deviceUniqueIdentifier ));
		}
	}

	/// <summary>
	/// Logs the click, then opens the store's developer page.
	/// </summary>
	public void MoreGames(){
		//Log statistic
		
		StartCoroutine(Web.Log("Input", "MoreGames", SystemInfo.deviceUniqueIdentifier ));
		Application.OpenURL("https://play.google.com/store/apps/developer?id=AlsaRen");
	}
	/// <summary>
	/// Logs the click, then opens the social page.
	/// </summary>
	public void Like(){
		//Log statistic
		StartCoroutine(Web.Log("Input", "Like", SystemInfo.deviceUniqueIdentifier ));
		Application.OpenURL ("https://www.facebook.com/GameProject");
	}
	/// <summary>
	/// Logs the click, then opens the game's store page for rating.
	/// </summary>
	public void Rate(){
		//Log statistic
		StartCoroutine(Web.Log("Input", "Rate", SystemInfo.deviceUniqueIdentifier ));
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.AlsaRen.ChristmasGiftHunts");
	}
	/// <summary>
	/// After a level ends, this shares a message with the level and the count read from the
	/// GiftsCollectedNum1 label; otherwise it opens the profile page.
	/// </summary>
	public void Tweet(){
		//Log statistic
		StartCoroutine(Web.Log("Input", "Tweet", SystemInfo.deviceUniqueIdentifier ));
		if (State==GameState.LevelComplete || State==GameState.LevelLost) Tweet("I'm completed level "  + Level + " with "+ GameObject.Find("GiftsCollectedNum1").GetComponent<UILabel>().text  +" score in http://giftgame.example ! #Christmas #android #game #free"
		                                                                        ,Address,"evvetec","en");
		else Application.OpenURL("https://twitter.com/EvveTec");
	}
	/// <summary>
	/// Logs the click, then opens another game's store page.
	/// </summary>
	public void OpenDownClone(){
		StartCoroutine(Web.Log("Input","Click on DownClone", SystemInfo.deviceUniqueIdentifier ));

		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.AlsaRen.AtomicFalldownDeluxe");
	}
	
	/// <summary>
	/// Requests a quit interstitial, shows one only if it is already loaded, then quits.
	/// </summary>
	public void Quit(){
		
		// interstitial shown
		AdMobAndroid.requestInterstital( "ADMOB_QUIT_INTERSTITIAL_ID" );
		if(AdMobAndroid.isInterstitalReady()) AdMobAndroid.displayInterstital();
		
		
		// Quit the game
		
		Application.Quit();
		
	}
	
	/// <summary>
	/// Reports seconds since the scene loaded when the app quits.
	/// </summary>
	void OnApplicationQuit(){
		float time = Time.timeSinceLevelLoad;
		StartCoroutine(Web.Log("PlayTime on quit", time.ToString(), SystemInfo.deviceUniqueIdentifier ));
	}
	/// <summary>
	/// Reports seconds since the scene loaded when the app is paused.
	/// </summary>
	void OnApplicationPause(){
		float time = Time.timeSinceLevelLoad;
		StartCoroutine(Web.Log("PlayTime on pause", time.ToString(), SystemInfo.deviceUniqueIdentifier ));
	}
	/// <summary>
	/// Builds the share URL with each parameter URL-escaped, so spaces and characters such as # and
	/// ! in the text reach the share page intact.
	/// </summary>
	private void Tweet(string text, string url, string related, string lang)
	{
		
		Application.OpenURL(Address + "?text=" + WWW.EscapeURL(text) + 
		                    "&url=" + WWW.EscapeURL(url) +
		                    "&related=" + WWW.EscapeURL(related) +
		                    "&lang=" + WWW.EscapeURL(lang));
	}
}
