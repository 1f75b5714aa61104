// One test a job of the game, each through the arena that example/ builds and the frames of the stand-in.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	// A new arena after its first frame, with only the named balls, each put to rest on the ground at its x.
	static void Begin(params (string name, float x)[] balls)
	{
		Arena.Start();
		// Engine.Frame calls Start only inside a frame, so this runs first so that every behaviour
		// has started before balls are removed or moved.
		Arena.Play("0.02");
		// With no names given, every ball tagged Player is destroyed.
		foreach (var ball in GameObject.FindGameObjectsWithTag("Player").Where(b => balls.All(k => k.name != b.name)))
			Object.Destroy(ball);
		foreach (var (name, x) in balls)
			Place(name, x, .5f, 0, 0);
	}

	static void Place(string name, float x, float y, float vx, float vy)
	{
		var body = Body(name);
		body.transform.position = new Vector3(x, y, 0);
		body.velocity = new Vector2(vx, vy);
		// Clearing the spin keeps a leftover roll from the opening frames out of the case.
		body.angularVelocity = 0;
	}

	static Rigidbody2D Body(string name) => GameObject.Find(name).GetComponent<Rigidbody2D>();
	static Vector3 At(string name) => GameObject.Find(name).transform.position;
	static string Score(string colour) => GameObject.Find(colour + " Text").GetComponent<Text>().text;
	/// <summary>
	/// Gives null when the named parent has no untagged child of that name.
	/// </summary>
	static GameObject Child(string parent, string name) => GameObject.FindGameObjectsWithTag("Untagged").FirstOrDefault(o => o.name == name && o.transform.parent == GameObject.Find(parent).transform);

	/// <summary>
	/// Checks x and y separately within a square of half-width within; z is ignored.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = .01f)
	{
		Assert.InRange(actual.x, expected.x - within, expected.x + within);
		Assert.InRange(actual.y, expected.y - within, expected.y + within);
	}

	[Fact]
	public void HumanBallRollsJumpsAndDashesAtItsPointerOnceItStopsFlashing()
	{
		Begin(("Blue", -8), ("Red", 8));
		// The first second is still inside the flashing spell, so move and jump input leave Blue
		// still and on the ground.
		Arena.Play("1 Horizontal1=1 Jump1=1");
		Assert.Equal(0, Body("Blue").velocity.x, 3);
		Assert.Equal(.5f, At("Blue").y, 2);

		// This brings the total past 5.5 seconds, after the flashing ends.
		Arena.Play("4.5");
		Arena.Play("0.5 Horizontal1=1");
		Assert.True(Body("Blue").velocity.x > 1);
		Arena.Play("0.02 Jump1=1");
		Assert.True(Body("Blue").velocity.y > 5);

		// Screen point (1500, 900) is expected to land 15 right and 10 up from the camera.
		Arena.Play("1 mouse=1500,900");
		Near(At("Main Camera") + new Vector3(15, 10, 0), At("Cursor"));
		var aim = (Vector2)(At("Cursor") - At("Blue"));
		Near(At("Blue") + (Vector3)(aim / aim.magnitude), At("Blue Triangle"));
		Arena.Play("0.02 Dash1=1");
		var dash = Body("Blue").velocity;
		Assert.True(dash.magnitude > 20);
		// A dot product above .99 puts the dash within about 8 degrees of the aim.
		Assert.True(Vector2.Dot(dash / dash.magnitude, aim / aim.magnitude) > .99f);

		// The second player's right stick turns Red's triangle to face left.
		Arena.Play("0.02 RStickX2=-1");
		Near(At("Red") + new Vector3(-1, 0, 0), At("Red Triangle"));
	}

	[Fact]
	public void HumanBallJumpsOnceMoreInTheAirButNotTwice()
	{
		Begin(("Blue", -15));
		Arena.Play("5.5");
		Arena.Play("0.02 Jump1=1");
		Arena.Play("0.4");
		// Jumping 0.4 seconds after leaving the ground still counts as the one air jump.
		Arena.Play("0.02 Jump1=1");
		Assert.True(Body("Blue").velocity.y > 7);
		Arena.Play("0.2");
		Arena.Play("0.02 Jump1=1");
		Assert.True(Body("Blue").velocity.y < 7);
	}

	[Fact]
	public void HumanBallDashesAgainOnlyAfterItsCooldown()
	{
		Begin(("Blue", -25));
		Arena.Play("5.5 mouse=1900,540");
		var dashes = 0;
		// The dash is held every step; a speed jump above 10 counts as a dash, and the second
		// comes at step 90, 1.8 seconds after the first.
		for (var frame = 0; frame < 96; frame++)
		{
			var before = Body("Blue").velocity.magnitude;
			Arena.Play("0.02 Dash1=1");
			if (Body("Blue").velocity.magnitude > before + 10)
				dashes++;
			Assert.Equal(frame < 90 ? 1 : 2, dashes);
		}
	}

	[Fact]
	public void AIHeadsForTheNearestBallJumpsWhenItIsAboveAndDashesAtItWhenClose()
	{
		// Blue is 8 from Green and Red is 10, so Green targets Blue; raising Blue above Green
		// makes it jump.
		Begin(("Red", 10), ("Green", 20), ("Blue", 28));
		Arena.Play("5.5");
		Place("Blue", 28, 4, 0, 0);
		Arena.Play("0.02");
		Assert.True(Body("Green").velocity.x > 0);
		Assert.True(Body("Green").velocity.y > 5);

		// Now 6 apart, close enough for a dash that drives Green left faster than 20.
		Place("Blue", 14, .5f, 0, 0);
		Place("Green", 20, .5f, 0, 0);
		Arena.Play("0.02");
		Assert.True(Body("Green").velocity.x < -20);
	}

	[Fact]
	public void AIWhoseViewIsBlockedGoesRoundWithoutDashing()
	{
		Begin(("Green", -3), ("Blue", -3));
		// Blue directly above Green blocks the straight view between them.
		Place("Blue", -3, 6, 0, 0);
		Arena.Play("5.8");
		Assert.True(Body("Green").velocity.x > 0);
		Assert.True(Body("Green").velocity.magnitude < 20);
		Near(At("Green") + new Vector3(1, 0, 0), At("Green Triangle"), .05f);
	}

	[Fact]
	public void BallKnockedOutScoresForItsLastHitterAndComesBack()
	{
		// Starting 0.9 apart, the balls touch, which makes Blue Green's last hitter.
		Begin(("Blue", 0), ("Green", .9f));
		Arena.Play("5.5");
		var green = GameObject.Find("Green");
		Place("Green", 0, 51, 0, 0);
		Arena.Play("0.02");
		// A destroyed object compares as false even while the reference is kept.
		Assert.False(green);
		Assert.Equal("Score: 1", Score("Blue"));
		Assert.Equal("Score: 0", Score("Green"));
		Arena.Play("4.9");
		Assert.Null(GameObject.Find("Green"));

		Arena.Play("0.8");
		Assert.NotNull(GameObject.Find("Green").GetComponent<AI>());
		Assert.Equal(new Color(0, 1, .42f), GameObject.Find("Green").GetComponent<Renderer>().material.color);
	}

	[Fact]
	public void BallThatFallsOffUntouchedScoresForNobody()
	{
		Begin(("Blue", -10), ("Red", 10));
		Arena.Play("1");
		// Blue never came near Red, so the fall credits nobody.
		Place("Red", 0, -51, 0, 0);
		Arena.Play("0.1");
		Assert.Null(GameObject.Find("Red"));
		Assert.All(new[] { "Blue", "Red", "Green", "Yellow" }, c => Assert.Equal("Score: 0", Score(c)));
	}

	[Fact]
	public void FifthPointWinsAndSlowsTime()
	{
		Begin(("Blue", -10), ("Red", 10));
		// Blue's score is preset to 5 before any frame runs.
		GameObject.Find("Blue Text").GetComponent<ScoreText>().score = 5;
		Place("Red", 0, 51, 0, 0);
		Arena.Play("1");
		var winner = GameObject.Find("Winner Text").GetComponent<Text>();
		Assert.True(winner.enabled);
		Assert.Equal("Blue Wins!", winner.text);
		Assert.Equal(Color.cyan, winner.color);
		Assert.True(Time.timeScale < .9f);
	}

	[Fact]
	public void FastHitsStunAndSpatterTheBallHitAndSparkOnObstaclesUntilTheEffectsGo()
	{
		Begin(("Blue", -1.5f), ("Red", 0));
		Arena.Play("5.5");
		// At speed 22 Blue strikes Red 1.5 away, stunning it and spattering gibs in Red's colour.
		Place("Blue", -1.5f, .5f, 22, 0);
		Arena.Play("0.05");
		Assert.Equal(5, GameObject.Find("Red").GetComponent<PlayerMovement>().flashTime);
		var gibs = Child("Red", "Gibs(Clone)");
		Assert.Equal(new Color(1, .33f, 0), gibs.GetComponent<ParticleSystem>().startColor);

		// Blue is thrown down and left into the ground to raise sparks.
		Place("Blue", -10, 1, -4, -12);
		Arena.Play("0.05");
		var sparks = Child("Blue", "Sparks(Clone)");
		Assert.True(sparks.GetComponent<ParticleSystem>().emissionRate > 0);
		Arena.Play("1.1");
		Assert.Null(gibs.transform.parent);
		Assert.Equal(0, sparks.GetComponent<ParticleSystem>().emissionRate);
		Arena.Play("4");
		Assert.False(gibs);
		Assert.False(sparks);
	}

	[Fact]
	public void CameraFollowsTheBallsWithinItsBoundsAndShakesOnADeath()
	{
		Begin(("Blue", -3), ("Red", 1));
		Arena.Play("5.5");
		// The camera sits midway between balls at -3 and 1.
		Near(new Vector3(-1, .5f, 0), At("Main Camera"));
		Place("Blue", 20, .5f, 0, 0);
		Place("Red", 26, .5f, 0, 0);
		Arena.Play("0.1");
		// The midpoint would be 23, but the camera is held at 7 by its bounds.
		Near(new Vector3(7, .5f, 0), At("Main Camera"));

		Place("Red", 0, 51, 0, 0);
		Arena.Play("0.02");
		Assert.True(Camera.main.GetComponent<CameraShake>().shakeIntesity > .4f);
	}

	[Fact]
	public void StartTextShowsForFiveSecondsThenGoUntilSeven()
	{
		Arena.Start();
		// At 4.9 seconds the start text still shows; 5.1 shows Go!, and 7.1 hides it.
		Arena.Play("4.9");
		var start = GameObject.Find("Start Text").GetComponent<Text>();
		var go = GameObject.Find("Go!").GetComponent<Text>();
		Assert.True(start.enabled && !go.enabled);
		Arena.Play("0.2");
		Assert.True(!start.enabled && go.enabled);
		Arena.Play("2");
		Assert.False(go.enabled);
	}

	[Fact]
	public void HitsAndDeathsPlayTheirClipsAndTheRollingSoundFollowsTheSpin()
	{
		Begin(("Blue", 0));
		Arena.Play("5.5");
		Place("Blue", 0, 10, 0, 0);
		// A fast spin in the air should give the rolling sound full volume.
		Body("Blue").angularVelocity = 1000;
		Arena.Play("0.02");
		Assert.Equal(1, GameObject.Find("Blue").GetComponent<AudioSource>().volume, 3);

		Arena.Play("1.5");
		Assert.Matches("^Hit([1-9]|10)$", Child("Blue", "SoundSource(Clone)").GetComponent<AudioSource>().played.name);
		Place("Blue", 0, 51, 0, 0);
		Arena.Play("0.02");
		// The explosion's sound source hangs under the triangle rather than the destroyed ball.
		Assert.Matches("^Explosion[1-6]$", Child("Blue Triangle", "SoundSource(Clone)").GetComponent<AudioSource>().played.name);
	}

	[Fact]
	public void ResetEndsTheGameAndReloadBuildsTheArenaAnew()
	{
		Arena.Start();
		var blue = GameObject.Find("Blue");
		Arena.Play("0.1 Reload=1");
		Assert.False(blue);
		Assert.NotNull(GameObject.Find("Blue"));
		Assert.False(Engine.quit);
		// Reset sets Engine.quit, which ends the input loop in Program.
		Arena.Play("0.1 Reset=1");
		Assert.True(Engine.quit);
	}
}
