/*
 * Drives level play through the Session commands and checks the falling boxes by the game's own
 * objects. It covers spawn spacing and position, each kind's name, texture, speed, sound, tint and
 * tilt, and what each of these does to the counters and labels: leaving the view, tapping, TNT,
 * rush boxes, and bodies dropped below the view. Most tests press FreshStart and then step frames,
 * wait, or call NewBox, which waits for a new box and sets its TypeID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoxTests : Session
{
	[Fact]
	public void BoxesFallEveryFewTenthsOfASecondEachAfterItsKind()
	{
		Do("press FreshStart");
		var spawned = new Dictionary<GameObject, float>();
		// About 500 frames of play give enough boxes to check several gaps between spawns.
		for (int frame = 0; frame < 500; frame++)
		{
			// A box is timed on the first frame it is found, so its recorded time falls within one
			// Step of its creation.
			foreach (GameObject box in GameObject.FindGameObjectsWithTag("Boxes").Where(b => !spawned.ContainsKey(b)))
			{
				spawned[box] = Time.time;
				Assert.InRange(box.transform.position.x, -1.25f, 1.25f);
			}
			Engine.Step();
		}
		float[] times = spawned.Values.ToArray();
		// Each gap between neighbouring recorded spawn times must lie between 0.59 and 1.63
		// seconds.
		for (int i = 1; i < times.Length; i++) Assert.InRange(times[i] - times[i - 1], 0.59f, 1.63f);

		// All these arrays are indexed by TypeID. Kind 0 must have a name ending "_Basic__0", and
		// kind 2, with an empty label, a name ending "_2"; kind 2 has no sound clip.
		string[] labels = { "_Basic_", "_TNT_", "", "_Rush_" }, textures = { "Basic", "TNT", "Basic", "Rush" }, sounds = { "Pop", "Explosion", null, "RushPop" };
		float[] speeds = { 0.75f, 0.5f, 1.25f, 0.85f };
		// Only boxes recorded before the current time are checked, so each has had at least one
		// Step since it appeared.
		foreach (BoxTest box in GameObject.FindGameObjectsWithTag("Boxes").Where(b => spawned[b] < Time.time).Select(b => b.GetComponent<BoxTest>()))
		{
			Assert.EndsWith(labels[box.TypeID] + "_" + box.TypeID, box.name);
			Assert.Equal(textures[box.TypeID], box.Top.renderer.material.mainTexture.name);
			// Falling speed by kind, compared to 4 decimal places; a TNT box, for example, must
			// move at y = -0.5.
			Assert.Equal(-speeds[box.TypeID], box.rigidbody.velocity.y, 4);
			Assert.Equal(sounds[box.TypeID], box.audio.clip?.name);
			// Odd kinds (1 and 3) keep a white top; even kinds must be tinted.
			Assert.Equal(box.TypeID % 2 == 1, box.Top.renderer.material.color.Equals(new Color(1f, 1f, 1f)));
			// The rotated x axis must not stay at x = 1, so every box has some turn.
			Assert.NotEqual(1f, (box.transform.rotation * new Vector3(1f, 0f, 0f)).x);
		}
	}

	[Fact]
	public void OnlyAnUntappedBasicBoxLeavingTheViewIsMissed()
	{
		Do("press FreshStart");
		// Both boxes start below the view. Kind 2 goes first and kind 0 second, and only kind 0
		// adds a miss, which leaves the count at 1.
		foreach (int kind in new[] { 2, 0 })
		{
			BoxTest box = NewBox(kind);
			box.transform.position = new Vector3(0f, -1.55f, 0f);
			Do("wait 0.1");
			Assert.DoesNotContain(box.gameObject, Engine.objects);
		}
		Assert.Equal(1, Game.MissedNum);
		Assert.Equal("1", Label("MissedNum"));
	}

	[Fact]
	public void TappingABasicBoxScoresOneAndBurstsIt()
	{
		Do("press FreshStart");
		BoxTest box = NewBox(0);
		// Tap turns the box's world position into a screen point and returns what was printed,
		// including the logged event query.
		Assert.Contains("event=Box+clicked&content=Default", Tap(box));
		Assert.Equal("1/5", Label("GiftsNum"));
		Transform gui = GameObject.Find("GameGUI").transform;
		GameObject toy = Engine.objects.Single(o => o.name.StartsWith("ToyIcon") && o.name.EndsWith("(Clone)"));
		Assert.Equal(gui, toy.transform.parent);

		Do("wait 0.5");
		// Half a second after the tap the toy icon is at half scale and about half faded, and the
		// box's top has moved under GameGUI, drifted sideways and faded.
		Assert.Equal(0.5f, toy.transform.localScale.x);
		Assert.InRange(toy.GetComponent<UISprite>().alpha, 0.4f, 0.6f);
		Assert.Equal(gui, box.Top.transform.parent);
		Assert.True(System.Math.Abs(box.Top.transform.position.x - box.Box.transform.position.x) > 0.2f);
		Assert.True(box.Top.renderer.material.color.a < 0.6f);

		// By 1.1 seconds both the toy icon and the top are destroyed.
		Do("wait 0.6");
		Assert.DoesNotContain(toy, Engine.objects);
		Assert.DoesNotContain(box.Top, Engine.objects);
	}

	[Fact]
	public void TntBurstsTheOthersAsMissedAndASpecialBoxScoresFive()
	{
		Do("press FreshStart");
		NewBox(0);
		BoxTest tnt = NewBox(1);
		// This list is taken before the tap, so it holds every other box on screen, including the
		// kind 0 box.
		BoxTest[] others = GameObject.FindGameObjectsWithTag("Boxes").Select(b => b.GetComponent<BoxTest>()).Where(b => b != tnt).ToArray();
		Assert.Contains("content=TNT", Tap(tnt));
		Assert.All(others, b => Assert.True(b.exploded));
		string missed = others.Length.ToString();
		// Each box burst by the TNT counts as missed and none counts as a gift.
		Assert.Equal(("0/5", missed), (Label("GiftsNum"), Label("MissedNum")));

		// A tap at the screen corner hits no box and leaves both counters as they were.
		Do("tap 5 5");
		Assert.Equal(("0/5", missed), (Label("GiftsNum"), Label("MissedNum")));

		Tap(NewBox(2));
		// Tapping a kind 2 box raises the gift count from 0 to 5.
		Assert.Equal(5, Game.GiftNum);
	}

	[Fact]
	public void ARushBoxStartsRushModeASecondLater()
	{
		Do("press FreshStart");
		Tap(NewBox(3));
		GameObject notice = GameObject.Find("RushNotice(Clone)");
		Do("wait 0.5");
		// At 0.5 seconds the notice is almost fully visible and rush mode is still off; by 1.1
		// seconds rush mode is on and the notice is gone.
		Assert.InRange(notice.GetComponent<UISprite>().alpha, 0.8f, 1f);
		Assert.False(Game.RushMode);

		Do("wait 0.6");
		Assert.True(Game.RushMode);
		float started = Time.time;
		Assert.DoesNotContain(notice, Engine.objects);
		Assert.Equal("Rush Mode : 10", Label("RushTimeLeftNum"));
		BoxTest box = NewBox(0);
		Engine.Step();
		// In rush mode a basic box falls at 1.125, which is 1.5 times its usual 0.75.
		Assert.Equal(-1.125f, box.rigidbody.velocity.y, 4);
		Tap(NewBox(3));
		Assert.Equal(1, Game.GiftNum);

		// Waits until 11.1 seconds after rush mode began, past the 10 shown, so play goes on with
		// rush mode off and its label destroyed.
		Do("wait " + (started + 11.1f - Time.time));
		Assert.Equal((Game.GameState.Game, false), (Game.State, Game.RushMode));
		Assert.Null(GameObject.Find("RushTimeLeftNum"));
	}

	[Fact]
	public void KillYRemovesWhatFallsInAndCountsLayerTenAsMissed()
	{
		// No level is started here: two plain bodies, one on layer 10, are dropped at y = -2.
		GameObject[] bodies = { new GameObject("Layer10") { layer = 10 }, new GameObject("Layer0") };
		foreach (GameObject body in bodies)
		{
			body.transform.position = new Vector3(0f, -2f, 0f);
			body.AddComponent<Rigidbody>();
			body.AddComponent<BoxCollider>();
		}
		Do("wait 0.5");
		// After half a second only the layer 10 body has been counted as missed, and it is still
		// present; after another second both bodies are removed.
		Assert.Equal(1, Game.MissedNum);
		Assert.Contains(bodies[0], Engine.objects);
		Do("wait 1");
		Assert.DoesNotContain(bodies[0], Engine.objects);
		Assert.DoesNotContain(bodies[1], Engine.objects);
	}
}
