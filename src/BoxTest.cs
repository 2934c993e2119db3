/*
 * Drives one falling gift box. Start picks a random type from 0 to 3 (type 3 becomes 0 while rush
 * mode is on) and sets its texture, colour and sound from that type. Each frame the box spins,
 * falls at a speed set by its type, and is destroyed below y -1.6. It also casts a ray from the
 * HUD camera under the mouse, and holding the button over a "Boxes" object runs TouchHit on that
 * box. The type decides the effect: gifts, a TNT blast that bursts the other boxes, or rush mode.
 * The boxes share the static Game counters and game.RushMode.
 */
using UnityEngine;
using System.Collections;

public class BoxTest : MonoBehaviour 
{

	public int TypeID;

	public Texture2D[] TypeTextures;
	public GameObject[] TypeFX;
	public AudioClip[] SoundFX;

	/// <summary>
	/// Each rotation axis is drawn from -0.5 to 0.5. With the x250 in Update, that is up to 125
	/// degrees per second per axis.
	/// </summary>
	private float Range = 0.5f;
	
	public Vector3 vector;

	public GameObject Box;
	public GameObject Top;	
	
	/// <summary>
	/// clicked keeps a handled box from counting as missed when it falls off; once gates TouchHit.
	/// </summary>
	private bool clicked = false;
	private bool once = true;
	public bool exploded = false;

	/// <summary>
	/// Both impulses push down and toward -z and differ only in the sign of x, so lid and body fly
	/// apart sideways.
	/// </summary>
	private Vector3 vRight = new Vector3(0.5f, -1, -0.5f);
	private Vector3 vLeft = new Vector3(-0.5f, -1, -0.5f);

	public Texture2D[] toys;
	public UIAtlas ToyAtlas;
	public GameObject ToyIcon;

	public GameObject RN;

	private Ray mouseRay;
	private Ray ray;
	private RaycastHit hit;

	public UISprite sprite;

	private Game game;

	public float rushModif = 1;

	void Start () 
	{
		// The integer overload excludes the upper bound, so this gives 0 to 3.
		TypeID = Random.Range(0,4);
		
		Box.audio.pitch = Random.Range(0.9f, 1.1f);
		if(PlayerPrefs.GetInt("SoundFX") == 0)
		{
			Box.audio.mute = true;
			
		}
		else
		{
			Box.audio.mute = false;
		}
		game = GameObject.Find("Game").GetComponent<Game>();
		// This needs game, so it must come after the lookup above.
		if(TypeID == 3 && game.RushMode == true) {TypeID = 0;}
		vector = new Vector3(Random.Range(-Range, Range), Random.Range(-Range, Range), Random.Range(-Range, Range));
		
		switch(TypeID)
		{
		case 0:
			Box.renderer.material.mainTexture = TypeTextures[0];
			Top.renderer.material.mainTexture = TypeTextures[0];
			Box.renderer.materials[0].color = getRandColor();
			Top.renderer.materials[0].color = Box.renderer.materials[0].color;
			
			audio.clip = SoundFX[0];
			audio.pitch = Random.Range(0.9f, 1.1f);
			
			gameObject.name += "_Basic_";
			break;
		case 1:
			Box.renderer.material.mainTexture = TypeTextures[1];
			Top.renderer.material.mainTexture = TypeTextures[1];
			TypeFX[0].SetActive(true);
			
			audio.clip = SoundFX[1];
			audio.pitch = Random.Range(0.9f, 1.1f);
			
			gameObject.name += "_TNT_";
			
			if(PlayerPrefs.GetInt("SoundFX") == 0)
			{
				Box.transform.FindChild("Smoke").gameObject.audio.mute = true;
				
			}
			else
			{
				Box.transform.FindChild("Smoke").gameObject.audio.mute = false;
			}
			break;
		case 2:
			Box.renderer.material.mainTexture = TypeTextures[0];
			Top.renderer.material.mainTexture = TypeTextures[0];
			Box.renderer.materials[0].color = getRandColor();
			Top.renderer.materials[0].color = Box.renderer.materials[0].color;
			
			TypeFX[1].SetActive(true);
			
			if(PlayerPrefs.GetInt("SoundFX") == 0)
			{
				Box.transform.FindChild("Sparkle").gameObject.audio.mute = true;
				
			}
			else
			{
				Box.transform.FindChild("Sparkle").gameObject.audio.mute = false;
			}
			break;
		case 3:
			Box.renderer.material.mainTexture = TypeTextures[2];
			Top.renderer.material.mainTexture = TypeTextures[2];
			
			audio.clip = SoundFX[2];
			audio.pitch = Random.Range(0.9f, 1.1f);
			
			gameObject.name += "_Rush_";
			break;
		}
		
		// Example: type 1 turns a name X into "X_TNT__1". Type 2 adds no label and gives "X_2".
		gameObject.name = gameObject.name + "_" + TypeID;
	}
	
	void Update() 
	{

		if(game.RushMode == true) {rushModif = 1.5f;} else {rushModif = 1;}

		transform.Rotate(vector * Time.deltaTime*250,Space.World);
		
		// Only an unclicked basic box counts as a miss. Every box is destroyed here.
		if(this.transform.position.y < -1.6)
		{
			if(clicked == false && TypeID == 0)
			{
				Game.MissedNum += 1;
				game.UpdateGameGUIOnce();
			}
			Destroy(this.gameObject);
		}
		
		mouseRay = GameObject.Find("CameraHUD").camera.ScreenPointToRay(Input.mousePosition);
		Debug.DrawRay(mouseRay.origin, mouseRay.direction, Color.green);
		
		
		
		ray = GameObject.Find("CameraHUD").camera.ScreenPointToRay(Input.mousePosition);
		// Each box runs this cast, so the box that was hit may not be this one.
		if(Physics.Raycast(ray.origin, ray.direction, out hit))
		{
			Debug.DrawRay(mouseRay.origin, mouseRay.direction, Color.yellow);
			
			if(hit.collider.gameObject.tag == "Boxes")
			{
				if(Input.GetMouseButton(0) && once == true){
					TouchHit(hit.collider.gameObject);
				}
				Debug.DrawRay(ray.origin, ray.direction, Color.red);
			}
		}	
		
		// Example: type 2 during rush falls at -1.25 * 1.5 = -1.875 per second.
		switch(TypeID)
		{
		case 0: rigidbody.velocity = new Vector3(0, -0.75f*rushModif, 0); break;
		case 1: rigidbody.velocity = new Vector3(0, -0.5f*rushModif, 0); break;
		case 2: rigidbody.velocity = new Vector3(0, -1.25f*rushModif, 0); break;
		case 3: rigidbody.velocity = new Vector3(0, -0.85f*rushModif, 0); break;
		}
	}
	
	void TouchHit(GameObject GO)
	{
		
		
		// Every change below goes to the hit box's script, not to this instance.
		BoxTest script = GO.GetComponent<BoxTest>();
		
		// The hit box's collider is disabled and it moves to the Junk layer, so the next casts
		// stop picking it up.
		GO.layer = LayerMask.NameToLayer("Junk");
		
		switch(script.TypeID)
		{
		case 0:
			script.once = false;
			Game.GiftNum += 1;
			script.clicked = true;
			
			if(PlayerPrefs.GetInt("SoundFX") == 1)
			{
				GO.audio.Play();
			}
			
			GO.gameObject.GetComponent<BoxCollider>().enabled = false;
			script.ExplodeBox();
			script.SpawnToyImage();
			
			StartCoroutine(Web.Log("Box clicked", "Default", SystemInfo.deviceUniqueIdentifier));
			break;
		case 1:
			script.once = false;
			script.clicked = true;
			if(PlayerPrefs.GetInt("SoundFX") == 1)
			{
				GO.audio.Play();
			}
			GO.gameObject.GetComponent<BoxCollider>().enabled = false;
			script.ExplodeBox();
			script.TNTExplosion();
			StartCoroutine(Web.Log("Box clicked", "TNT", SystemInfo.deviceUniqueIdentifier));
			break;
		case 2:
			script.once = false;
			// A special box is worth 5 gifts.
			Game.GiftNum += 5;
			script.clicked = true;
			
			if(PlayerPrefs.GetInt("SoundFX") == 1)
			{
				GO.audio.Play();
			}
			
			GO.gameObject.GetComponent<BoxCollider>().enabled = false;
			script.ExplodeBox();
			script.SpawnToyImage();	
			StartCoroutine(Web.Log("Box clicked", "Special", SystemInfo.deviceUniqueIdentifier));
			break;
		case 3:
			script.once = false;
			script.clicked = true;
			
			if(PlayerPrefs.GetInt("SoundFX") == 1)
			{
				GO.audio.Play();
			}
			
			GO.gameObject.GetComponent<BoxCollider>().enabled = false;
			script.ExplodeBox();
			// Outside rush mode this box starts rush mode. During rush it counts as a plain gift.
			if(game.RushMode == false)
			{
				script.StartCoroutine(ShowRushNotif());
			}			
			else
			{
				Game.GiftNum += 1;
				script.SpawnToyImage();
			}
			
			StartCoroutine(Web.Log("Box clicked", "Rush", SystemInfo.deviceUniqueIdentifier));
			break;
		default: Debug.LogError("default touch"); break;
		}
		
		
		// Refreshed once after any type's handling, including the default case.
		game.UpdateGameGUIOnce();
		
	}
	
	void TNTExplosion()
	{
		// The TNT box is skipped, because ExplodeBox already marked it exploded in TouchHit. Each
		// other unexploded box is burst and counted as a miss.
		GameObject[] boxes = GameObject.FindGameObjectsWithTag("Boxes");
		
		for(int i = 0;i < boxes.Length;i++)
		{
			if(boxes[i].GetComponent<BoxTest>().exploded == false)
			{
				boxes[i].GetComponent<BoxTest>().ExplodeBox();
				boxes[i].GetComponent<BoxTest>().once = false;
				boxes[i].GetComponent<BoxTest>().clicked = true;
				boxes[i].gameObject.GetComponent<BoxCollider>().enabled = false;
				boxes[i].GetComponent<BoxTest>().Box.collider.enabled = true;
				Debug.Log("meghalt dobozok " + boxes[i].name);
				Game.MissedNum += 1;
			}

		}
	}
	
	void ExplodeBox()
	{
		exploded = true;
		Top.transform.parent = null;
		Box.transform.parent = null;
		
		Top.rigidbody.isKinematic = false;
		Top.rigidbody.useGravity = true;
		
		Box.rigidbody.isKinematic = false;
		Box.rigidbody.useGravity = true;

		// If the body is left of the lid, the body is pushed left and the lid right. Otherwise the
		// pushes are swapped.
		if(Box.transform.position.x < Top.transform.position.x)
		{
			Box.rigidbody.AddForce(vLeft, ForceMode.Impulse);
			Top.rigidbody.AddForce(vRight, ForceMode.Impulse);
		}
		else
		{
			Box.rigidbody.AddForce(vRight, ForceMode.Impulse);
			Top.rigidbody.AddForce(vLeft, ForceMode.Impulse);
		}
		// Collisions are turned on for the two loose pieces, which now fall freely.
		Box.collider.enabled = true;
		Top.collider.enabled = true;
		
	}
	
	IEnumerator ShowRushNotif()
	{
		// The notification is put under GameGUI at half scale and destroyed after one second.
		GameObject RN2 = Instantiate(RN, new Vector3(0,0,-1), Quaternion.identity) as GameObject;
		
		if(PlayerPrefs.GetInt("SoundFX") == 0)
		{
			RN2.audio.mute = true;
			
		}
		else
		{
			RN2.audio.mute = false;
		}
		RN2.transform.parent = GameObject.Find("GameGUI").transform;
		RN2.transform.localScale = new Vector3(0.5f,0.5f,1f);
		Destroy(RN2.gameObject, 1);
        
        yield return new WaitForSeconds(1.0f);
        
        // Rush mode starts only after the notification's one second, with 11 on the rush clock.
        game.RushMode = true;
        Game.RushTimeLeft = 11;
	}

	void SpawnToyImage()
	{
		// The integer range gives 1 to 22, so this clones a scene object named ToyIcon1 to
		// ToyIcon22.
		int rand = UnityEngine.Random.Range(1,23);
		
		// It is placed at the origin of this box's last mouse ray and destroyed after one second.
		GameObject toy =  Instantiate(GameObject.Find("ToyIcon" + rand), ray.origin, Quaternion.identity) as GameObject;
		Transform GameGUI = GameObject.Find("GameGUI").transform;
		toy.transform.parent = GameGUI;
		Destroy(toy.gameObject, 1);
	}
	
	Color getRandColor()
	{
		// Each channel is random from 0 to 1, and alpha is left at 1.
		float r = Random.value;
    	float g = Random.value;
		float b = Random.value;
		
		return new Color(r, g, b);
	}
	
	
}
