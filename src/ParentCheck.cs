/*
 * When this object loses its parent, reattaches it under GameGUI, enables its TweenAlpha, zeroes
 * its rotation and destroys it one second later, just once.
 */
using UnityEngine;

public class ParentCheck : MonoBehaviour {
	
	public GameObject GCam;
	private bool once = true;
	
	void Start()
	{
		GCam = GameObject.Find("GameGUI");
	}

    void Update()
    {


        if (transform.parent == null&&once)
        {
            transform.parent = GCam.transform;
            GetComponent<TweenAlpha>().enabled = true;
            transform.rotation = Quaternion.Euler(new Vector3(0f,0f,0f));
            Destroy(gameObject, 1f);
			once = false;
        }
    }
	
}
