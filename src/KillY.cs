/*
 * Trigger zone that destroys anything entering after one second; layer-10 objects also count as
 * missed.
 */
using UnityEngine;

public class KillY : MonoBehaviour {

	Game game;
	// Use this for initialization
	void Start () {
		game = GameObject.Find ("Game").GetComponent<Game> ();
	}
	
	void OnTriggerEnter(Collider t){
		Destroy(t.gameObject,1);
		if(t.gameObject.layer == 10) {
			
			Game.MissedNum++;
			game.UpdateGameGUIOnce();
		}
        
	}
}
