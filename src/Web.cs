/*
 * Sends event logs as GET requests: the static Log coroutine escapes the event name, content and
 * device ID into query parameters after host, waits for the reply and logs any error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Web : MonoBehaviour {
	
	
	private static string host = "http://logs.example/log.php?";
	private static List<string> PHP = new List<string>();

	void Start () {
		PHP.Add(host + "log.php?");
		Debug.Log (PHP[0]);
	}
	
	/// <summary>
	/// Being static, Log must be run through StartCoroutine on some MonoBehaviour; it builds on
	/// host directly, not on the PHP list.
	/// </summary>
	public static IEnumerator Log (string eventname,string content,string deviceID) {
        string URL = host + "event=" + WWW.EscapeURL(eventname) + "&content=" + WWW.EscapeURL(content) + "&deviceID=" + WWW.EscapeURL(deviceID);
       
        WWW post = new WWW(URL);
        Debug.Log("URL: " + URL);
        yield return post;
        Debug.Log("URL: " + post);
        if (post.error != null)
        {
            Debug.Log("There was an error posting the URL: " + post.error);
        }
    }
}
