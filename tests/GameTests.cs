/*
 * Plays the program from launch through the Session commands and checks its menus by game state,
 * labels, PlayerPrefs and printed output. It covers the screenshot key, first-launch settings,
 * starting, winning and losing levels, continuing the saved level across restarts, the option
 * toggles and mute, interstitial ads, links and play-time logging. Every test runs in a new
 * temporary folder with the program just started.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameTests : Session
{
	[Fact]
	public void KeyPSavesAScreenshotNamedByTheTime()
	{
		// The folder is new for each test, so any PNG found afterwards was written by the key
		// press.
		Assert.Empty(Directory.GetFiles(".", "*.png"));
		Do("key P");
		string name = Path.GetFileName(Assert.Single(Directory.GetFiles(".", "Screenshot_*.png")));
		// The time in the file name must not contain colons or spaces.
		Assert.DoesNotContain(":", name);
		Assert.DoesNotContain(" ", name);
	}

	[Fact]
	public void LaunchOpensTheMainMenuWithFirstLaunchPreferences()
	{
		string said = Do("show");
		Assert.Equal(Game.GameState.MainMenu, Game.State);
		Assert.Contains("shown: MainMenuGUI\n", said.Replace("\r", ""));
		// On first launch Level, Music and SoundFX are all set to 1.
		Assert.Equal((1, 1, 1), (PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("SoundFX")));
		Assert.Contains("AdMob: banner phone320x50 at BottomCenter", said);
		Assert.Contains("event=GameStart", said);
		Assert.False(GameObject.Find("MainMenuGUI").audio.mute);
	}

	[Fact]
	public void FreshStartPlaysLevelOne()
	{
		string said = Do("press FreshStart");
		// Level 1 needs 5 gifts in 15 seconds, and one second later the timer shows 14.
		Assert.Equal(("0/5", "0", "15"), (Label("GiftsNum"), Label("MissedNum"), Label("TimeLeftNum")));
		Assert.True(GameObject.Find("MusicMan").audio.isPlaying);
		Assert.Contains("event=LevelStart&content=1", said);
		Do("wait 1");
		Assert.Equal("14", Label("TimeLeftNum"));
	}

	[Fact]
	public void EnoughGiftsInTimeCompleteTheLevelAndOkPlaysTheNext()
	{
		Do("press FreshStart");
		CompleteLevel();
		Assert.Equal(("Congratulations!", "Level 1 Completed!", "5", "0"), (Label("LevelEndHeadline"), Label("LevelEndMsg"), Label("GiftsCollectedNum1"), Label("GiftsMissedNum1")));
		Assert.NotNull(GameObject.Find("FireWorks(Clone)"));
		Assert.Null(GameObject.Find("TryAgain"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Boxes"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level"));

		Do("press Ok");
		// Level 2 needs 10 gifts in 21 seconds, and the saved Level is already 2.
		Assert.Equal(("0/10", "21"), (Label("GiftsNum"), Label("TimeLeftNum")));
	}

	[Fact]
	public void OutOfTimeLosesTheLevelAndTryAgainReplaysIt()
	{
		// Waiting 16 seconds runs past level 1's 15, so the level is lost.
		Do("press FreshStart", "wait 16");
		Assert.Equal(("Out of time!", "Try again!"), (Label("LevelEndHeadline"), Label("LevelEndMsg")));
		// A lost level offers TryAgain and no Ok button.
		Assert.Null(GameObject.Find("Ok"));

		Do("press TryAgain");
		Assert.Equal(Game.GameState.Game, Game.State);
		Assert.Equal(("0/5", "15"), (Label("GiftsNum"), Label("TimeLeftNum")));
	}

	[Fact]
	public void TheSavedLevelIsContinuedAcrossRestarts()
	{
		// Simulates a save at level 3, which asks for 15 gifts in 27 seconds.
		PlayerPrefs.SetInt("Level", 3);
		Do("press StartFromLast");
		Assert.Equal("3 ?", Label("LastLevelNum"));
		Do("press Continue");
		Assert.Equal(("0/15", "27"), (Label("GiftsNum"), Label("TimeLeftNum")));

		// A restart keeps the preferences, because PlayerPrefs lives in a file in the test folder.
		Program.Start();
		Do("press StartFromLast", "press AlwaysYes");
		Assert.Equal(("0/15", 1), (Label("GiftsNum"), PlayerPrefs.GetInt("optContinue")));

		// With optContinue at 1, StartFromLast no longer asks and goes straight into level 3.
		Program.Start();
		Do("press StartFromLast");
		Assert.Equal(Game.GameState.Game, Game.State);
		Assert.Equal(3, Game.Level);
	}

	[Fact]
	public void OptionsShowAndFlipEachPreference()
	{
		Do("press Options");
		// Defaults: continue is off, music and sound are on. Each press flips one, and a second
		// press flips it back.
		Assert.Equal(("Off", "On", "On"), (Label("ContinueCHBOX"), Label("MusicCHBOX"), Label("SoundCHBOX")));
		Do("press optContinue", "press optMusic", "press optSoundFX");
		Assert.Equal(("On", "Off", "Off"), (Label("ContinueCHBOX"), Label("MusicCHBOX"), Label("SoundCHBOX")));
		Assert.Equal((1, 0, 0), (PlayerPrefs.GetInt("optContinue"), PlayerPrefs.GetInt("Music"), PlayerPrefs.GetInt("SoundFX")));
		Do("press optMusic");
		Assert.Equal("On", Label("MusicCHBOX"));
	}

	[Fact]
	public void MusicAndSoundOffKeepTheGameSilent()
	{
		Do("press Options", "press optMusic", "press optSoundFX", "press MainMenu");
		Assert.True(GameObject.Find("MainMenuGUI").audio.mute);
		Do("press FreshStart");
		Assert.False(GameObject.Find("MusicMan").audio.isPlaying);
		// With sound effects off, a new box's audio is muted.
		Assert.True(NewBox(0).Box.audio.mute);
		CompleteLevel();
		// With sound off, the level-end menu has no clip.
		Assert.Null(GameObject.Find("LevelEndMenu").audio.clip);
	}

	[Fact]
	public void MainMenuComesBackWithAnInterstitialOnce()
	{
		Do("press FreshStart");
		CompleteLevel();
		// Returning to the main menu after a level shows an interstitial; a second return from
		// Options shows none.
		Assert.Contains("AdMob: interstitial shown", Do("press MainMenu"));
		Assert.Equal(Game.GameState.MainMenu, Game.State);
		Assert.Null(GameObject.Find("LevelEndMenu"));
		Assert.DoesNotContain("interstitial shown", Do("press Options", "press MainMenu"));
		Assert.Null(GameObject.Find("OptionsMenu"));
		Assert.Contains("content=TrophyRoom", Do("press TrophyRoom"));
		Assert.Equal(Game.GameState.TrophyRoom, Game.State);
	}

	[Fact]
	public void LinksOpenTheirPagesAndTweetTellsTheScoreAfterALevel()
	{
		string said = Do("press MoreGames", "press Like", "press Rate", "press OpenDownClone", "press Tweet");
		Assert.Equal(5, said.Split("OpenURL: https://").Length - 1);
		Assert.Contains("OpenURL: https://twitter.com/EvveTec", said);

		Do("press FreshStart");
		CompleteLevel();
		// After level 1 the tweet text carries the level and its 5 gifts, URL-encoded.
		Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=I%27m+completed+level+1+with+5+score", Do("press Tweet"));
	}

	[Fact]
	public void QuitAndPauseLogThePlayTime()
	{
		// Both pause and quit log the play time; on quit an interstitial is shown as well.
		Assert.Contains("event=PlayTime+on+pause", Do("wait 1", "pause"));
		string said = Do("press Quit");
		Assert.True(Engine.quitting);
		Assert.Contains("AdMob: interstitial shown", said);
		Assert.Contains("event=PlayTime+on+quit&content=1.02", said);
	}
}
