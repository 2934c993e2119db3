using UnityEngine;

[System.Serializable]
public class ScreenshotMaker : MonoBehaviour {

	public virtual void Start () {
	}
	
	public virtual void Update () {
		// Fires once when P is released and saves a PNG named after the current local time.
		if (Input.GetKeyUp(KeyCode.P)) {
			Application.CaptureScreenshot("Screenshot_" + TimeToFilename() + ".png");
		}
	}
	
	public virtual string TimeToFilename () {
		var ts = System.DateTime.Now;
		// Uses the current culture's time format, turns slashes, colons and spaces into
		// underscores, and drops AM/PM markers.
		return ts.ToString().Replace("/", "_").Replace(":", "_").Replace(" PM", string.Empty).Replace(" AM", string.Empty).Replace(" ", "_");
	}
	
	public virtual void Main () {
	}
	
}
