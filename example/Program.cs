/*
 * Main builds the scene once and works through its sections in order on that same scene, so each
 * starts from the state the last left, such as the open menu or the pause flag. Between
 * Engine.Frame and Engine.Run calls, Main changes fields, Input.touches or the ads banner
 * directly, and the scripts pick these up only in the next frame.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part for a few seconds of the match scene, with a few touches and taps, and
/// prints what the scripts produced.
/// </summary>
public static class Program
{
	public static void Main()
	{
		MatchScene scene = MatchScene.Build(
			new TeamDefinition { nameShort = "BEACH_BOYS", r = 230, g = 60, b = 40 },
			new TeamDefinition { nameShort = "SAND STORM", r = 40, g = 90, b = 220 },
			new LocationDefinition { sandR = 240, sandG = 220, sandB = 160 });
		Game game = scene.game;
		game.start = 1;
		scene.ball.x = 2;
		scene.ball.z = 1;
		game.set = 2;
		// stat_score is [team, set]: set 1 went 21-18 and set 2 stands 5-7, so Game.Points gives
		// 26 for Team1 and 25 for Team2.
		game.stat_score[1, 1] = 21;
		game.stat_score[2, 1] = 18;
		game.stat_score[1, 2] = 5;
		game.stat_score[2, 2] = 7;

		Console.WriteLine("== Players run: KI 0 to (-2, 1), KI 2 to (-3, 0) across the net");
		scene.players[0].runTo = new Vector3(-2, 0, 1);
		scene.players[2].runTo = new Vector3(-3, 0, 0);
		// Run(0.5) is 30 frames of 1/60 s; the half-step margin in Run keeps float drift from
		// adding a 31st. Run(2.5) below is 150.
		Engine.Run(0.5f);
		Print(scene);
		Engine.Run(2.5f);
		Print(scene);

		Console.WriteLine("== KI 1 dives to (-6, 3), KI 3 blocks, a spectator faints");
		scene.players[1].runTo = new Vector3(-6, 0, 3);
		scene.players[1].doDive();
		scene.players[3].doBlock();
		scene.spectators[0].doFaint();
		Engine.Run(0.5f);
		Print(scene);
		Engine.Run(2);
		Print(scene);

		Console.WriteLine("== Touches: joystick up-right, button 1 pushed, held and released");
		// Each call gives pairs of position and phase for one frame: here the joystick touch and
		// button 1 start together.
		Touch(new Vector2(400, 330), TouchPhase.Began, new Vector2(1700, 100), TouchPhase.Began);
		Touch(new Vector2(500, 400), TouchPhase.Moved, new Vector2(1700, 100), TouchPhase.Stationary);
		Touch(new Vector2(500, 400), TouchPhase.Ended, new Vector2(1700, 100), TouchPhase.Ended);
		for (int i = 0; i < 5; i++)
		{
			// Touch() with no arguments sets an empty touch list, so five frames pass untouched.
			Touch();
		}
		Console.WriteLine("== A touch on button 2");
		Touch(new Vector2(1800, 450), TouchPhase.Began);

		Console.WriteLine("== HUD");
		Console.WriteLine("names: \"{0}\" \"{1}\"", Text("Name (1)"), Text("Name (2)"));
		Console.WriteLine("sets:  \"{0}\" \"{1}\" \"{2}\" / \"{3}\" \"{4}\" \"{5}\"", Text("Set1 (1)"), Text("Set2 (1)"), Text("Set3 (1)"), Text("Set1 (2)"), Text("Set2 (2)"), Text("Set3 (2)"));
		GameEngineSingleton<GameEngineAds>.Instance.bannerShown = true;
		GameEngineSingleton<GameEngineAds>.Instance.bannerRect = new Rect(0, 0, 1920, 100);
		Engine.Frame(1 / 60f);
		Console.WriteLine("100 px banner: score panel at {0}", ((RectTransform)scene.hud.hudScore).anchoredPosition);
		scene.hud.ShowSetPoint(Game.Team.Team1);
		Console.WriteLine("set point animation playing: {0}", scene.hud.setPoint.GetComponent<Animation>().isPlaying);

		Console.WriteLine("== Pause and stats");
		scene.hud.OnPauseClicked();
		Engine.Frame(1 / 60f);
		Console.WriteLine("paused: {0}, timeScale {1}, menu: {2}", Game.IsPause(), Time.timeScale, scene.menuManager.CurrentMenu.name);
		Console.WriteLine("stats team 1: {0}", Text("StatsValues (1)").Replace("\n", " "));
		Console.WriteLine("stats team 2: {0}", Text("StatsValues (2)").Replace("\n", " "));
		scene.hud.OnPauseClicked();
		Console.WriteLine("resumed: paused {0}, menu open: {1}", Game.IsPause(), scene.menuManager.CurrentMenu != null);

		Console.WriteLine("== Tutorial hint");
		scene.hud.ShowTutor(Hud.TutorInfo.block1);
		Engine.Run(1.1f);
		// The cast throws unless the top menu is a DialogTutor; a null menu passes it but fails on
		// the next line.
		DialogTutor dialog = (DialogTutor)scene.menuManager.CurrentMenu;
		Console.WriteLine("dialog \"{0}\": \"{1}\" [{2}], paused {3}", dialog.labelHeader.text, dialog.labelTitle.text.Replace("\n", " "), dialog.labelButtonLeft.text, Game.IsPause());
		// Runs the callback, pops the menu and destroys the dialog, so dialog is not used after
		// this.
		dialog.OnLeftButtonClicked();
		Engine.Run(1.1f);
		Console.WriteLine("after OK: paused {0}, timeScale {1}, menu open: {2}", Game.IsPause(), Time.timeScale, scene.menuManager.CurrentMenu != null);

		Console.WriteLine("== Scenery and sounds");
		Console.WriteLine("wave at {0}, palm at {1} degrees, seagull at {2}", scene.wave.transform.position, scene.palm.transform.localRotation.eulerAngles.z.ToString("F2"), scene.seagull.transform.position);
		Console.WriteLine("menu logo at {0}", scene.logo.transform.position);
		// The stub's record, emptied by Engine.Reset in Build, so it lists only sounds played
		// since then.
		foreach (AudioSource.Played played in AudioSource.played)
		{
			Console.WriteLine("sound {0} at {1}, volume {2}", played.clip.name, played.position, played.volume);
		}
	}

	private static void Print(MatchScene scene)
	{
		foreach (Stick stick in scene.players)
		{
			Print(stick);
		}
		Print(scene.referee);
		Print(scene.spectators[0]);
	}

	private static void Print(Stick stick)
	{
		// Picks the first nonzero state in the order run, dive, faint, standup, block: run 0 and
		// dive 2 gives dive2.
		string pose = stick.run != 0 ? "run" + stick.run : stick.dive != 0 ? "dive" + stick.dive : stick.faint != 0 ? "faint" + stick.faint : stick.standup != 0 ? "standup" : stick.block != 0 ? "block" : "stand";
		Console.WriteLine("{0,-11} {1,-9} at {2} facing {3,7:F1}  {4}", stick.name, stick.team, stick.pos3d, stick.rot3d, pose);
	}

	private static void Touch(params object[] touches)
	{
		// Arguments alternate position and phase; an odd count drops the last, and a wrong type
		// fails on the cast.
		Input.touches = new Touch[touches.Length / 2];
		for (int i = 0; i < Input.touches.Length; i++)
		{
			Input.touches[i] = new Touch { position = (Vector2)touches[i * 2], phase = (TouchPhase)touches[i * 2 + 1] };
		}
		Engine.Frame(1 / 60f);
		Console.WriteLine("touches {0}: button1 {1,2} button2 {2,2} joy {3}", Input.touches.Length, Joypad.button1, Joypad.button2, Joypad.joy);
	}

	private static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}
}
