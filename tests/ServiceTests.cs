/*
 * Runs the game against the local service that Session starts. It checks that each log reaches the
 * service with the device id, that with the service stopped only errors are printed and play goes
 * on, and that the medals panel keeps players, medals and toplists. Text fields are picked by the
 * index GUI.TextField gives them in draw order, and buttons by their text.
 */
using UnityEngine;
using Xunit;

public class ServiceTests : Session
{
	/// <summary>
	/// Everything the GUI passes drew, joined by "|"; buttons appear in brackets and fields as
	/// "field n: text".
	/// </summary>
	static string Drawn => string.Join("|", Engine.drawn);

	[Fact]
	public void EveryLogReachesTheServiceWithTheDeviceId()
	{
		string said = Do("press FreshStart");
		string device = " | " + SystemInfo.deviceUniqueIdentifier;
		Assert.Contains("[service] log: GameStart | GameStart" + device, said);
		Assert.Contains("[service] log: LevelStart | 1" + device, said);
	}

	[Fact]
	public void WithoutTheServiceTheErrorsArePrintedAndTheGameGoesOn()
	{
		// The service is stopped, so every request fails, yet the game state, the panel and the
		// PlayerPrefs value still update.
		service.Stop();
		string said = Do("press TrophyRoom", "gui Check Player", "wait 0.1");
		Assert.Contains("There was an error posting the URL", said);
		Assert.Equal(Game.GameState.TrophyRoom, Game.State);
		Assert.Contains("Player exists? False", Drawn);
		Do("type 2 7", "gui Add Player medals to DB", "gui Update medals w PlyrPref", "wait 0.1");
		Assert.Equal(7, PlayerPrefs.GetInt("PlayerMedals"));
	}

	[Fact]
	public void TheMedalsPanelKeepsPlayersMedalsAndToplists()
	{
		Do("type 0 Alice", "gui Check Player", "wait 0.1");
		Assert.Contains("Player exists? False", Drawn);
		Do("type 1 Norway", "gui Create New Player", "gui Check Player", "wait 0.1");
		Assert.Contains("Player exists? True", Drawn);
		Do("type 2 12", "gui Add Player medals to DB");
		Assert.Equal(12, PlayerPrefs.GetInt("PlayerMedals"));
		Do("gui Update medals w PlyrPref", "gui Get Player medals from DB", "wait 0.1");
		// After the update the stored medals reset to 0, while the database now shows 24, twice
		// the 12 entered.
		Assert.Equal(0, PlayerPrefs.GetInt("PlayerMedals"));
		Assert.Contains("field 1: Norway|Player medals:|field 2: 24", Drawn);

		Do("type 0 Bob", "gui Check Player", "wait 0.1", "type 1 Hungary", "gui Create New Player", "type 2 30", "gui Add Player medals to DB");
		// The text "x" is not a number, so the stored medals stay at 30.
		Do("type 2 x", "gui Add Player medals to DB", "gui CountryToplist", "gui PlayerToplist", "wait 0.1");
		Assert.Equal(30, PlayerPrefs.GetInt("PlayerMedals"));
		// Toplists are sorted by medals, highest first: Hungary with 30 before Norway with 24, and
		// Bob before Alice.
		Assert.EndsWith("Hungary|30|Norway|24|[PlayerToplist]|Bob|30|Hungary|Alice|24|Norway", Drawn);
	}
}
