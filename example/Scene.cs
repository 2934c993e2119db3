// The game's scene, which the engine would load from the game's files: built here in code, wired as the
// scripts read it, with blank placeholder art (named textures and sounds with no content).
using UnityEngine;

public static class Scene
{
	public static void Build()
	{
		// Clears the objects, coroutines, delayed destroys, time and trigger state and reloads
		// PlayerPrefs, so a second Build starts from an empty scene.
		Engine.Reset();
		// LayerMask.NameToLayer searches this array, so "Junk" gives 8; a name not set here would
		// give -1.
		Engine.layers[8] = "Junk";

		var game = new GameObject("Game");
		game.AddComponent<AudioSource>();
		Game g = game.AddComponent<Game>();
		g.MainMenuCam = new GameObject("MainMenuCam").AddComponent<Camera>();
		// Inactive menus, and everything under them, are skipped by GameObject.Find, by tag
		// searches and by each frame's script calls until set active.
		g.MainMenuGUI = Menu("MainMenuGUI", true);
		g.MainMenuGUI.AddComponent<AudioSource>();
		g.GameGUI = Menu("GameGUI", true);
		g.LevelEndMenu = Menu("LevelEndMenu", false);
		g.LevelEndMenu.AddComponent<AudioSource>();
		g.LastLevelContinue = Menu("LastLevelContinue", false);
		g.OptionsMenu = Menu("OptionsMenu", false);
		foreach (string box in new[] { "ContinueCHBOX", "MusicCHBOX", "SoundCHBOX" }) Label(box, g.OptionsMenu);
		g.LevelEndSounds = new[] { Clip("LevelCompleted"), Clip("LevelLost") };
		g.audioFX = new[] { Clip("BoxSpawn") };
		g.Box = BoxPrefab();
		g.FireWorks = Engine.Prefab(new GameObject("FireWorks"));
		g.giftsNum = Label("GiftsNum", g.GameGUI);
		g.missedNum = Label("MissedNum", g.GameGUI);
		g.timeLeftNum = Label("TimeLeftNum", g.GameGUI);
		g.rushTimeLeftNum = Label("RushTimeLeftNum", g.GameGUI);
		g.levelEndHeadlineMsg = Label("LevelEndHeadline", g.LevelEndMenu);
		g.levelEndMsg = Label("LevelEndMsg", g.LevelEndMenu);
		g.giftsCollectedNum = Label("GiftsCollectedNum1", g.LevelEndMenu);
		g.giftsMissedNum = Label("GiftsMissedNum1", g.LevelEndMenu);
		g.okButton = Child("Ok", g.LevelEndMenu);
		g.tryAgainButton = Child("TryAgain", g.LevelEndMenu);
		g.lastLevelNum = Label("LastLevelNum", g.LastLevelContinue);

		// Sees x from -1.26 to 1.26 and y from -2.1 to 2.1 on the 480x800 screen.
		Camera hud = new GameObject("CameraHUD").AddComponent<Camera>();
		// Half the view height: 4.2 units over 800 pixels and 2.52 over 480 both give about 190.5
		// pixels a unit, so ToScreen puts world (0, 0) at pixel (240, 400).
		hud.orthographicSize = 2.1f;
		// Rays from ScreenPointToRay start here and run along +z, and Raycast never hits a
		// collider lying wholly behind z -10.
		hud.transform.position = new Vector3(0f, 0f, -10f);
		new GameObject("MusicMan").AddComponent<AudioSource>();
		// At x 10 the icons lie outside the visible ±1.26.
		for (int i = 1; i <= 22; i++)
		{
			var toy = new GameObject("ToyIcon" + i);
			toy.transform.position = new Vector3(10f, 0f, 0f);
			toy.AddComponent<UISprite>();
			toy.AddComponent<ToyIcon>();
			toy.AddComponent<TweenAlpha>().enabled = false;
		}
		var killY = new GameObject("KillY");
		killY.transform.position = new Vector3(0f, -3f, 0f);
		BoxCollider zone = killY.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		// Centred at y -3, the box spans y -3.5 to -2.5, below the view; a body collider reaching
		// -2.5 sends OnTriggerEnter once each time it enters.
		zone.size = new Vector3(20f, 1f, 20f);
		killY.AddComponent<KillY>();
		new GameObject("Screenshot").AddComponent<ScreenshotMaker>();
		new GameObject("Web").AddComponent<Web>();
		new GameObject("MYSQL").AddComponent<MYSQL>();
	}

	static GameObject BoxPrefab()
	{
		var box = new GameObject("Box") { tag = "Boxes" };
		box.AddComponent<AudioSource>();
		box.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
		// Physics.Step moves it only by its velocity, with no pull downward, and the rigidbody
		// with the enabled collider makes it a body for KillY's trigger.
		box.AddComponent<Rigidbody>().useGravity = false;
		BoxTest test = box.AddComponent<BoxTest>();
		// With 0.15-high colliders the Box half spans local y -0.115 to 0.035 and the Top 0.035 to
		// 0.185, meeting at 0.035.
		test.Box = Half("Box", box, -0.04f);
		test.Top = Half("Top", box, 0.11f);
		test.Box.AddComponent<AudioSource>();
		test.TypeFX = new[] { Child("Smoke", test.Box), Child("Sparkle", test.Box) };
		foreach (GameObject fx in test.TypeFX)
		{
			fx.AddComponent<AudioSource>();
			fx.SetActive(false);
		}
		test.TypeTextures = new[] { new Texture2D { name = "Basic" }, new Texture2D { name = "TNT" }, new Texture2D { name = "Rush" } };
		test.SoundFX = new[] { Clip("Pop"), Clip("Explosion"), Clip("RushPop") };
		var notice = new GameObject("RushNotice");
		notice.AddComponent<AudioSource>();
		notice.AddComponent<UISprite>();
		notice.AddComponent<FlickeringAlphaSprite>();
		// RN stays outside the box's hierarchy, so Instantiate's remapping leaves every clone's RN
		// pointing at this one template.
		test.RN = Engine.Prefab(notice);
		// Prefab drops the box and all its children from Engine.objects, so the template gets no
		// frame calls and no search finds it.
		return Engine.Prefab(box);
	}

	static GameObject Half(string name, GameObject box, float y)
	{
		GameObject half = Child(name, box);
		half.transform.localPosition = new Vector3(0f, y, 0f);
		half.AddComponent<Renderer>();
		// Kinematic, so Physics.Step leaves it to move with its parent; with its collider off,
		// raycasts and trigger checks ignore the half until the collider is enabled.
		half.AddComponent<Rigidbody>().isKinematic = true;
		BoxCollider collider = half.AddComponent<BoxCollider>();
		collider.size = new Vector3(0.3f, 0.15f, 0.3f);
		collider.enabled = false;
		half.AddComponent<ParentCheck>();
		half.AddComponent<TweenAlpha>().enabled = false;
		return half;
	}

	static GameObject Menu(string name, bool active)
	{
		var menu = new GameObject(name);
		menu.SetActive(active);
		return menu;
	}

	static GameObject Child(string name, GameObject parent)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static UILabel Label(string name, GameObject parent) => Child(name, parent).AddComponent<UILabel>();

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
