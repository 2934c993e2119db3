/*
 * An immediate-mode test panel for a medals web service. Start fills the endpoint list in a fixed
 * order, maps reachability to Net, and fetches the current player's medals when online. OnGUI
 * buttons start coroutines; each sends a GET request whose hash is an MD5 of its parameters plus
 * secretKey, and on success writes the reply into fields that OnGUI draws on later frames. Update
 * re-parses the medals text into PlayerMedals every frame. A local medals tally in PlayerPrefs
 * grows when medals are added and shrinks after a successful upload from that tally.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;

public class MYSQL : MonoBehaviour {

	private string host = "http://www.medals-server.example/trmedals/";
	private string secretKey = "YOUR_SECRET_KEY";

	enum NetworkTypes {Offline, Data, Wifi};
	private NetworkTypes Net;
	
	/// <summary>
	/// Coroutines index this list by position: 0 new player, 1 exists check, 2 add medals, 3
	/// country toplist, 4 get medals, 5 player toplist.
	/// </summary>
	private List<string> PHP = new List<string>();

	/// <summary>
	/// Parsed from the medals text each Update; 0 when that text is not an integer.
	/// </summary>
	private int PlayerMedals;

	private bool PlayerExists = false;
	private string PlayerID = "PlayerOne";
	private string PlayerCountry = "Hungary";
	public string medals = "999";
	
	private List<string> TopCountryName = new List<string>();
	private List<string> TopCountryScore = new List<string>();
	private List<string> TopPlayerName = new List<string>();
	private List<string> TopPlayerScore = new List<string>();
	private List<string> TopPlayerCountry = new List<string>();
	
	void Start () {
		
		// The order of these Adds fixes the indices that the coroutines use.
		PHP.Add(host + "AddNewPlayer.php?");
		PHP.Add(host + "CheckPlayerExists.php?");
		PHP.Add(host + "AddPlayerMedals.php?");
		PHP.Add(host + "CountryToplist.php?");
		PHP.Add(host + "GetPlayerMedals.php?");
		PHP.Add(host + "PlayerToplist.php?");
		
		CheckNetwork();
		// Net is Offline by default, so no request is sent unless reachability maps to Data or
		// Wifi.
		if(Net == NetworkTypes.Data || Net == NetworkTypes.Wifi)
		{
			Debug.Log(Time.time);
			StartCoroutine(GetPlayerMedals(PlayerID));
		}
	}
	
	void OnGUI () {
		
		string tts = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
		GUI.Label (new Rect (Screen.width/2-100,0,200,30), tts);
		
		if (GUI.Button(new Rect(10,10,100,20), "Check Network")){
			CheckNetwork();
		}
		
		GUI.Label (new Rect (120,10,200,20), "Net status: "+Net);
		
		
		// The whole panel stays hidden while Offline; only Start and the Check Network button
		// update Net.
		if(Net != NetworkTypes.Offline)
		{	
			GUI.Label (new Rect (10,40,100,20), "Playe name:");
			PlayerID = GUI.TextField(new Rect (120,40,100,20), PlayerID, 20);
			
			if (GUI.Button(new Rect(230,40,100,20), "Check Player")){
				StartCoroutine(CheckPlayerExists(PlayerID));
			}
			
			GUI.Label (new Rect (340,40,200,20), "Player exists? "+PlayerExists);
			
			GUI.Label (new Rect (10,70,100,20),"Player country:");
			
			PlayerCountry = GUI.TextField(new Rect (120,70,100,20), PlayerCountry, 20);
			// PlayerExists starts false and changes only after a check succeeds, so the create
			// button shows until the server confirms the player.
			if (!PlayerExists)
			{
				if (GUI.Button(new Rect(230,70,150,20), "Create New Player")){
					StartCoroutine(AddNewPlayer(PlayerID,PlayerCountry));
				}
			}
			
			GUI.Label (new Rect (10,100,100,20), "Player medals:");
			medals = GUI.TextField(new Rect (120,100,100,20), medals, 20);
			if (GUI.Button(new Rect(230,100,170,20), "Add Player medals to DB"))
			{
                // The tally grows before the request and whatever its outcome: stored 5 with field
                // "3" becomes 8.
                PlayerPrefs.SetInt("PlayerMedals", PlayerPrefs.GetInt("PlayerMedals") + PlayerMedals);
				StartCoroutine(AddPlayerMedals(PlayerID, PlayerMedals));
                Debug.Log("PlayerPref: PlayerMedals: " + PlayerPrefs.GetInt("PlayerMedals"));
			}
            if (GUI.Button(new Rect(410, 100, 170, 20), "Update medals w PlyrPref"))
            {
                Debug.Log("PlayerPref: PlayerMedals: " + PlayerPrefs.GetInt("PlayerMedals"));
                // Sends the whole stored tally with fromPrefs set, so a successful upload
                // subtracts exactly the amount sent.
                StartCoroutine(AddPlayerMedals(PlayerID, PlayerPrefs.GetInt("PlayerMedals"), true));
                Debug.Log("PlayerPref: PlayerMedals: " + PlayerPrefs.GetInt("PlayerMedals"));
            }
			if (GUI.Button(new Rect(590,100,170,20), "Get Player medals from DB")){
				StartCoroutine(GetPlayerMedals(PlayerID));
			}
			
			if (GUI.Button(new Rect(10,130,100,25), "CountryToplist")){
				StartCoroutine(CountryToplist());
			}
			
			// Both country lists are filled together, so index i is valid in each.
			for (int i = 0; i < TopCountryName.Count; i++){
				GUI.Label (new Rect (10,160+(i*25),100,25), TopCountryName[i]);
				GUI.Label (new Rect (110,160+(i*25),100,25), TopCountryScore[i]);
			}
			
			if (GUI.Button(new Rect(230,130,100,25), "PlayerToplist")){
				StartCoroutine(PlayerToplist());
			}
			
			for (int i = 0; i < TopPlayerName.Count; i++){
				GUI.Label (new Rect (230,160+(i*25),100,25), TopPlayerName[i]);
				GUI.Label (new Rect (330,160+(i*25),100,25), TopPlayerScore[i]);
				GUI.Label (new Rect (430,160+(i*25),100,25), TopPlayerCountry[i]);
			}
			
		}
	}
	
	void Update()
	{
			int parsedMedals;
			PlayerMedals = int.TryParse(medals, out parsedMedals) ? parsedMedals : 0;
	}
	
	/// <summary>
	/// Reachability values other than the three checked leave Net unchanged.
	/// </summary>
	void CheckNetwork ()
	{
		Debug.Log("Before Check: " + Application.internetReachability);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Net = NetworkTypes.Offline;
			Debug.Log("Proba 1");
		}
		else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			Net = NetworkTypes.Data;
			Debug.Log("Proba 2");
		}
		else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			Net = NetworkTypes.Wifi;
			Debug.Log("Proba 3");
		}
		Debug.Log("After Check: " + Application.internetReachability);
	}
	
	IEnumerator AddNewPlayer(string PlayerID, string Country)
	{
		// The hash input is the ID, then the country, then the key; the server must build it in
		// the same order.
		string hash = MD5(PlayerID + Country + secretKey);
		string URL = PHP[0] + "id=" + WWW.EscapeURL(PlayerID) + "&country=" + WWW.EscapeURL(Country) + "&hash=" + hash;
		Debug.Log("URL: " + URL);
		WWW post = new WWW (URL);
		yield return post;
		Debug.Log("URL: " + post);
		if (post.error != null) {
			Debug.Log ("There was an error posting the URL: " + post.error);
		}
	}
	
		IEnumerator CheckPlayerExists(string PlayerID)
	{
		string hash = MD5(PlayerID + secretKey);
		string URL = PHP[1] + "id=" + WWW.EscapeURL(PlayerID) + "&hash=" + hash;
		WWW post = new WWW (URL);
		yield return post;
		Debug.Log("URL: " + post);
		if (post.error != null) {
			Debug.Log ("There was an error posting the URL: " + post.error);
		}
		else
		{
			Debug.Log("Result: " + post.text);
			// The player counts as existing only when the reply body equals the ID exactly, so any
			// extra whitespace gives false.
			if(post.text == PlayerID)
			{
				PlayerExists = true;
				Debug.Log("Player exists: " + post.text);
			}
			else
			{
				PlayerExists = false;
				Debug.Log("Player NOT exists (" + PlayerID + ")");
			}
		}
	}
	
	/// <summary>
	/// With fromPrefs, success subtracts Medals from the current stored tally: 8 sent while the
	/// tally has meanwhile grown to 10 leaves 2.
	/// </summary>
	IEnumerator AddPlayerMedals(string PlayerID, int Medals, bool fromPrefs = false)
	{
		string hash = MD5(PlayerID + Medals + secretKey);
		string URL = PHP[2] + "id=" + WWW.EscapeURL(PlayerID) + "&medals=" + Medals + "&hash=" + hash;
		Debug.Log("URL: " + URL);
		WWW post = new WWW (URL);
		yield return post;
		Debug.Log("URL: " + post);
		if (post.error != null) {
			Debug.Log ("There was an error posting the URL: " + post.error);
		}
		else if (fromPrefs) PlayerPrefs.SetInt("PlayerMedals", PlayerPrefs.GetInt("PlayerMedals") - Medals);
	}
	
	IEnumerator GetPlayerMedals(string PlayerID)
	{
		string hash = MD5(PlayerID + secretKey);
		string URL = PHP[4] + "id=" + WWW.EscapeURL(PlayerID) + "&hash=" + hash;
		Debug.Log("URL: " + URL);
		WWW post = new WWW (URL);
		yield return post;
		Debug.Log("URL: " + post);
		if (post.error != null) {
			Debug.Log ("There was an error posting the URL: " + post.error);
		}
		else
		{
				// The reply is "medals,country": "12,Hungary" sets medals to "12" and the country
				// to "Hungary", untrimmed. An empty reply leaves medals empty, which Update parses
				// as 0.
				string[] lines = post.text.Split("," [0]);
				Debug.Log(lines);
				medals = lines[0].Trim();
				if (lines.Length > 1) PlayerCountry = lines[1];
		}
	}
	
	IEnumerator CountryToplist()
	{
		// Toplist requests hash only the key, since they take no parameters.
		string hash = MD5(secretKey);
		string URL = PHP[3] + "hash=" + hash;
		WWW post = new WWW (URL);
		Debug.Log("URL: " + URL);
		yield return post;
		if (post.error != null) {
			Debug.Log ("There was an error posting the URL: " + post.error);
		}
		else
		{
			TopCountryName.Clear();
			TopCountryScore.Clear();
			// Rows are separated by '_' and fields by ','. The loop skips the last piece, which is
			// empty after a trailing '_'. "Hungary,40_Austria,12_" gives three pieces and two
			// rows; each row needs at least two fields.
			string[] lines = post.text.Split("_" [0]);
			Debug.Log(lines);
			for (int i = 0; i < lines.Length - 1; i++){
				string[] results = lines[i].Split("," [0]);
				TopCountryName.Add(results[0]);
				TopCountryScore.Add(results[1]);
			}
		}
		
		// Lists are cleared only on success, so a failed request keeps the previous rows.
		if (TopCountryName.Count > 0) Debug.Log(TopCountryName[0]);
		
	}
	
	IEnumerator PlayerToplist()
	{
		string hash = MD5(secretKey);
		string URL = PHP[5] + "hash=" + hash;
		WWW post = new WWW (URL);
		Debug.Log("URL: " + URL);
		yield return post;
		if (post.error != null) {
			Debug.Log ("There was an error posting the URL: " + post.error);
		}
		else
		{
			TopPlayerName.Clear();
			TopPlayerCountry.Clear();
			TopPlayerScore.Clear();
			string[] lines = post.text.Split("_" [0]);
			Debug.Log(lines);
			// Player rows are name, country, score, so each row needs three fields.
			for (int i = 0; i < lines.Length - 1; i++){
				string[] results = lines[i].Split("," [0]);
				TopPlayerName.Add(results[0]);
				TopPlayerCountry.Add(results[1]);
				TopPlayerScore.Add(results[2]);
			}
		}
		
		if (TopPlayerName.Count > 0) Debug.Log(TopPlayerName[0]);
		
	}
	
	
	private void SetPlayerName(string ID)
	{
		PlayerPrefs.SetString ("PlayerID", ID);
	}
	
	private void SetPlayerCountry(string Country)
	{
		PlayerPrefs.SetString ("PlayerCountry", Country);
	}
	
	private void SetPlayerMedals (int Medal)
	{
		PlayerPrefs.SetInt("PlayerMedals", Medal);
	}
	
	/// <summary>
	/// Returns lowercase hex, with each byte padded to two digits: byte 0x0a becomes "0a", giving
	/// 32 characters for the 16-byte hash.
	/// </summary>
	public string MD5(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
     
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
     
        // Convert the hash bytes to a string (base 16)
        string hashString = "";
     
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
     
        return hashString.PadLeft(32, '0');
    }
}
