/*
 * Drives the on-screen joypad with touches fed through Input.touches, checking the static button
 * states and stick vector. It then runs frames to see the wave, palm, seagull and logo move on the
 * game clock, freeze on pause and play their sounds. AudioSource.played records each sound played,
 * and tests clear it before counting.
 */
using UnityEngine;
using Xunit;

public class JoypadSceneryTests
{
	/// <summary>
	/// Sets the touches for one 1/60 s frame; called with none, it means no finger is down.
	/// </summary>
	private static void Frame(params Touch[] touches)
	{
		Input.touches = touches;
		Engine.Frame(1 / 60f);
	}

	private static Touch At(float x, float y, TouchPhase phase)
	{
		return new Touch { position = new Vector2(x, y), phase = phase };
	}

	[Fact]
	public void TouchesPressTheButtonsAndMoveTheStick()
	{
		MatchScene scene = Match.Build();
		Frame(At(1700, 100, TouchPhase.Began), At(400, 330, TouchPhase.Began));
		Assert.Equal(Joypad.PUSH_START, Joypad.button1);
		Assert.True(Joypad.ButtonPushStart(1));
		// (400, 330) lies (150, 80) from (250, 250), the centre that the stick test's numbers also
		// fit. That offset is 170 long, so the expected values form a unit vector.
		Assert.Equal(150 / 170f, Joypad.joy.x, 4);
		Assert.Equal(80 / 170f, Joypad.joy.y, 4);
		// The knob moves 150 × 0.9 = 135 units times the stick's x value.
		Assert.Equal(150 * 0.9f * 150 / 170f, scene.joypad.joyFront.transform.localPosition.x, 3);

		Frame(At(1700, 100, TouchPhase.Stationary), At(400, 330, TouchPhase.Ended));
		Assert.Equal(2, Joypad.button1);
		Assert.True(Joypad.ButtonPush(1) && !Joypad.ButtonPushStart(1));
		Assert.Equal(0, Joypad.joy.magnitude);

		Frame(At(1700, 100, TouchPhase.Ended));
		Assert.Equal(Joypad.PUSH_END, Joypad.button1);
		Assert.True(Joypad.ButtonPushEnd(1));
		int[] after = new int[4];
		for (int i = 0; i < after.Length; i++)
		{
			Frame();
			after[i] = Joypad.button1;
		}
		// Button 1 went PUSH_START, 2, PUSH_END over three frames, then -2, -3, -4 over three
		// empty frames, and rests at 0 on the fourth.
		Assert.Equal(new[] { -2, -3, -4, 0 }, after);

		Frame(At(1800, 450, TouchPhase.Began));
		Assert.Equal(1, Joypad.button2);
		Assert.Equal(0, Joypad.button1);
		scene.hud.OnPauseClicked();
		// After the pause click, ButtonPush(0), which covers either button, no longer reports
		// button 2's press.
		Assert.False(Joypad.ButtonPush(0));

		GameEngineSingleton<PlayerProfile>.Instance.demo = true;
		Frame();
		Assert.False(scene.joypad.joyBack.activeSelf || scene.joypad.button1go.activeSelf || scene.joypad.button2go.activeSelf);
	}

	[Fact]
	public void ButtonStatesReadEitherButtonAndClear()
	{
		Joypad.button1 = 3;
		Joypad.button2 = -2;
		// Index 0 asks about either button: button 1 at 3 counts as pushed, and button 2 at -2
		// counts as a push end.
		Assert.True(Joypad.ButtonPush(0) && !Joypad.ButtonPush(2));
		Assert.True(Joypad.ButtonPushEnd(0) && !Joypad.ButtonPushEnd(1));
		Assert.False(Joypad.ButtonPushStart(0));
		Joypad.ButtonReset(2);
		Assert.Equal(-3, Joypad.button2);
		Assert.Equal(3, Joypad.button1);
		Joypad.ButtonResetPushEnd(1);
		Assert.Equal(0, Joypad.button1);
		Assert.Equal(-3, Joypad.button2);
		Joypad.Reset();
		Assert.Equal(0, Joypad.button2);
	}

	[Fact]
	public void StickIgnoresTouchesNearItsCentreAndGrowsLinearlyInsideItsRing()
	{
		MatchScene scene = Match.Build();
		Frame(At(325, 250, TouchPhase.Began));
		Assert.Equal(0.5f, Joypad.joy.x, 4);
		// 259 is 9 from the centre, inside the dead zone, while an offset of 75 gave 0.5.
		Frame(At(259, 250, TouchPhase.Moved));
		Assert.Equal(0, Joypad.joy.magnitude);

		// With scaleFactor 2 pixel offsets halve: 19 counts as 9.5, still dead, and 150 counts as
		// 75, giving 0.5 again.
		scene.canvas.scaleFactor = 2;
		Frame(At(269, 250, TouchPhase.Moved));
		Assert.Equal(0, Joypad.joy.magnitude);
		Frame(At(400, 250, TouchPhase.Moved));
		Assert.Equal(0.5f, Joypad.joy.x, 4);
	}

	[Fact]
	public void SceneryMovesOnTheGameClockAndTheWaveSoundsOncePerDrawBack()
	{
		MatchScene scene = Match.Build();
		Vector3 wave = scene.wave.transform.position;
		float palm = scene.palm.transform.localRotation.eulerAngles.z;
		Vector3 seagull = scene.seagull.transform.position;
		Vector3 logo = scene.logo.transform.position;
		Engine.Run(1);
		Assert.NotEqual(wave.x, scene.wave.transform.position.x);
		Assert.NotEqual(palm, scene.palm.transform.localRotation.eulerAngles.z);
		Assert.True(scene.seagull.transform.position.x < seagull.x - 1);
		Assert.NotEqual(logo.y, scene.logo.transform.position.y);

		Game.SetPause(true);
		wave = scene.wave.transform.position;
		palm = scene.palm.transform.localRotation.eulerAngles.z;
		seagull = scene.seagull.transform.position;
		Engine.Run(1);
		Assert.Equal(wave.x, scene.wave.transform.position.x);
		Assert.Equal(palm, scene.palm.transform.localRotation.eulerAngles.z);
		Assert.Equal(seagull.x, scene.seagull.transform.position.x);

		Game.SetPause(false);
		AudioSource.played.Clear();
		int drawBacks = 0;
		bool armed = true;
		for (int frame = 0; frame < 60 * 40; frame++)
		{
			Engine.Frame(1 / 60f);
			float front = scene.wave.transform.position.z - 12;
			if (front < 0 && armed)
			{
				drawBacks++;
			}
			// A draw-back counts when front drops below 0 while armed, and rearming needs front
			// above 0.01, so a wobble near 0 is not counted twice. Traced: fronts 0.5, -0.1,
			// 0.005, -0.1, 0.2, -0.3 count two.
			armed = front > 0.01f || (armed && front >= 0);
		}
		Assert.True(drawBacks >= 3);
		// Over these 2400 frames, the seawave clip must play once for each counted draw-back.
		Assert.Equal(drawBacks, AudioSource.played.FindAll(p => p.clip.name == "seawave").Count);
	}

	[Fact]
	public void SeagullWrapsAtTheLeftEdgeAndPanicsUpward()
	{
		MatchScene scene = Match.Build();
		float maxStep = 0;
		float x = scene.seagull.transform.position.x;
		for (int frame = 0; frame < 60 * 30; frame++)
		{
			Engine.Frame(1 / 60f);
			maxStep = Mathf.Max(maxStep, scene.seagull.transform.position.x - x);
			x = scene.seagull.transform.position.x;
		}
		// The seagull drifts left, so a single step of more than 30 units to the right is taken as
		// the wrap from the left edge.
		Assert.True(maxStep > 30);

		AudioSource.played.Clear();
		scene.seagull.doPanic();
		float y = scene.seagull.transform.position.y;
		Engine.Run(1.5f);
		Assert.True(scene.seagull.transform.position.y > y + 1);
		Assert.Contains(AudioSource.played, p => p.clip.name == "seagull" && p.volume == 0.5f);
	}

	[Fact]
	public void ClickPlaysAtTheRegisteredListener()
	{
		MatchScene scene = Match.Build();
		Assert.Same(scene.listener, GameEngineSingleton<GameEngineAudio>.Instance.audioListener);
		GameEngineSingleton<GameEngineAudio>.Instance.Click();
		AudioSource.Played click = AudioSource.played[AudioSource.played.Count - 1];
		Assert.Equal("click", click.clip.name);
		// Compared as a string, so the stub's two-decimal ToString sets the precision.
		Assert.Equal("(0.00, 5.00, -10.00)", click.position.ToString());
	}
}
