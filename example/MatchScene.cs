/*
 * Build resets the engine, unpauses, marks the network disconnected and writes the teams and
 * location into the PlayerProfile singleton. It then creates the objects by name, wires script
 * fields to one another and places the sticks from Game.halfX and Game.halfZ. The instance Add
 * attaches to an object that already exists under that name, while the static Add and AddUI create
 * a new one, so the order of creation matters where a name is reused.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match scene as the Unity editor would hold it: the objects the scripts look up by name,
/// with blank placeholders for art and sounds. Build starts every script with one frame.
/// </summary>
public class MatchScene
{
	/// <summary>
	/// Sprite names for each stick, in the order AddStick creates them under Parts; the first 13,
	/// head through foot2, also name the Physic2D bodies, so hand1 through hair2 get none and
	/// reordering changes which parts do.
	/// </summary>
	public static readonly string[] partNames = { "head", "body1", "body2", "leg1", "leg2", "leg3", "leg4", "arm1", "arm2", "arm3", "arm4", "foot1", "foot2", "hand1", "hand2", "boob1", "boob2", "hair1", "hair2" };

	public Game game;
	public Ball ball;
	public MenuManager menuManager;
	public Hud hud;
	public MenuPause menuPause;
	public Joypad joypad;
	public Canvas canvas;
	public Stick[] players = new Stick[4];
	public Stick referee;
	public Stick[] spectators = new Stick[3];
	public Wave wave;
	public Palm palm;
	public Seagull seagull;
	public AudioListener listener;
	public MenuLogo logo;

	/// <summary>
	/// An empty engine, the profile's input, the scene, and one frame so every Start has run.
	/// </summary>
	public static MatchScene Build(TeamDefinition team1, TeamDefinition team2, LocationDefinition location)
	{
		Engine.Reset();
		// Game's pause flag is static and Engine.Reset leaves it alone, so a pause left from an
		// earlier match is cleared here along with timeScale.
		Game.SetPause(false);
		PhotonNetwork.connected = false;
		PlayerProfile profile = GameEngineSingleton<PlayerProfile>.Instance;
		profile.selectedTeam1 = team1;
		profile.selectedTeam2 = team2;
		profile.selectedLocationDefinition = location;

		MatchScene scene = new MatchScene();
		Add<GameEngineAudio>("GameEngineAudio", null).audioClipClick = new AudioClip { name = "click" };
		// The PhotonView's object is named Game so the instance Add below finds it and puts Game
		// beside it, giving Game.photonView a view.
		Add<PhotonView>("Game", null);
		scene.game = scene.Add<Game>("Game");
		scene.game.audioClipPain = new AudioClip { name = "pain" };
		scene.game.audioClipPaingirl = new AudioClip { name = "paingirl" };
		scene.game.audioClipChearClap = new AudioClip { name = "chearclap" };
		scene.ball = Add<Ball>("Ball", null);
		Add<ParticleSystem>("SandParticlesDive", null);
		scene.menuManager = Add<MenuManager>("MenuManager", null);
		scene.listener = Add<AudioListener>("Main Camera", null);
		scene.listener.transform.position = new Vector3(0, 5, -10);
		scene.listener.gameObject.AddComponent<GameEngineAudioSetAudioListener>();

		scene.canvas = AddUI<Canvas>("Canvas", null, 1920, 1080);
		Transform canvas = scene.canvas.transform;
		scene.hud = scene.canvas.gameObject.AddComponent<Hud>();
		scene.hud.canvas = scene.canvas;
		scene.hud.hudScore = AddUI<RectTransform>("HudScore", canvas, 400, 200);
		scene.hud.hudPause = AddUI<RectTransform>("HudPause", canvas, 100, 100);
		// Makes Name (1) and Set1 (1) to Set3 (1), then the same for team 2: eight texts under
		// HudScore, the names Program reads back.
		for (int team = 1; team <= 2; team++)
		{
			AddUI<Text>("Name (" + team + ")", scene.hud.hudScore, 200, 50);
			for (int set = 1; set <= 3; set++)
			{
				AddUI<Text>("Set" + set + " (" + team + ")", scene.hud.hudScore, 50, 50);
			}
		}
		scene.hud.setPoint = Add<Animation>("SetPoint", canvas).transform;
		scene.hud.matchPoint = Add<Animation>("MatchPoint", canvas).transform;
		scene.hud.youWon = Add<Animation>("YouWon", canvas).transform;
		scene.hud.youLost = Add<Animation>("YouLost", canvas).transform;

		scene.menuPause = AddUI<MenuPause>("MenuPause", canvas, 1920, 1080);
		scene.hud.menuPause = scene.menuPause;
		for (int team = 1; team <= 2; team++)
		{
			AddUI<Text>("StatsName (" + team + ")", scene.menuPause.transform, 300, 100);
			AddUI<Text>("StatsValues (" + team + ")", scene.menuPause.transform, 300, 600);
		}
		AddUI<Image>("ButtonResume", scene.menuPause.transform, 300, 100);

		scene.joypad = AddUI<Joypad>("Joypad", canvas, 1920, 1080);
		scene.joypad.canvas = scene.canvas;
		// Sizes and positions are pixels on the 1920 by 1080 canvas; JoyFront is a child of
		// JoyBack, so it moves with it.
		scene.joypad.joyBack = AddUI<Image>("JoyBack", scene.joypad.transform, 300, 300).gameObject;
		scene.joypad.joyBack.transform.position = new Vector3(250, 250, 0);
		scene.joypad.joyFront = AddUI<Image>("JoyFront", scene.joypad.joyBack.transform, 120, 120).gameObject;
		scene.joypad.button1go = AddUI<Image>("Button1", scene.joypad.transform, 200, 200).gameObject;
		scene.joypad.button1go.transform.position = new Vector3(1700, 200, 0);
		scene.joypad.button2go = AddUI<Image>("Button2", scene.joypad.transform, 200, 200).gameObject;
		scene.joypad.button2go.transform.position = new Vector3(1700, 500, 0);

		// The tutorial dialog is a prefab: an inactive object outside the scene's canvas.
		DialogTutor dialog = AddUI<DialogTutor>("DialogTutor", null, 800, 400);
		dialog.labelHeader = AddUI<Text>("LabelHeader", dialog.transform, 800, 80);
		dialog.labelTitle = AddUI<Text>("LabelTitle", dialog.transform, 800, 200);
		dialog.labelButtonLeft = AddUI<Text>("LabelButtonLeft", dialog.transform, 200, 80);
		dialog.buttonImageLeft = AddUI<Image>("ButtonImageLeft", dialog.transform, 200, 80);
		// Deactivated once its labels exist, so the engine's frame below runs no Start on it.
		dialog.gameObject.SetActive(false);
		scene.hud.prefabTutorDialog = dialog;

		for (int ki = 0; ki < 4; ki++)
		{
			Game.Team team = ki < 2 ? Game.Team.Team1 : Game.Team.Team2;
			// Team1 stands at x = -halfX/2 and Team2 at +halfX/2, even KI at z = -halfZ/2: with 8
			// and 4, KI 0 is at (-4, 0, -2) and KI 3 at (4, 0, 2).
			scene.players[ki] = AddStick("Player" + ki, ki, team, new Vector3((team == Game.Team.Team1 ? -1 : 1) * Game.halfX / 2, 0, ki % 2 == 0 ? -Game.halfZ / 2 : Game.halfZ / 2));
		}
		// Behind the court at z = -4.8 with halfZ 4, with KI 4 after the players' 0 to 3.
		scene.referee = AddStick("Referee", 4, Game.Team.Referee, new Vector3(0, 0, -Game.halfZ * 1.2f));
		for (int i = 0; i < scene.spectators.Length; i++)
		{
			// Spectators get KI 5 to 7 and stand at x -4, 0 and 4, z = 6, beyond the court's
			// positive-z side.
			scene.spectators[i] = AddStick("Spectator" + i, 5 + i, Game.Team.Spectator, new Vector3(-4 + i * 4, 0, Game.halfZ * 1.5f));
		}

		scene.wave = Add<Wave>("Wave", null);
		scene.wave.audioClipSeaWave = new AudioClip { name = "seawave" };
		scene.wave.transform.position = new Vector3(0, 0, 12);
		scene.palm = Add<Palm>("Palm", null);
		scene.palm.startAngle = 30;
		scene.seagull = Add<Seagull>("Seagull", null);
		scene.seagull.audioClipSeagull = new AudioClip { name = "seagull" };
		scene.seagull.transform.position = new Vector3(10, 4, 0);
		Add<SpriteRenderer>("SeagullWingL", scene.seagull.transform);
		Add<SpriteRenderer>("SeagullWingR", scene.seagull.transform);
		Add<SpriteRenderer>("ShadowX", scene.seagull.transform);

		Canvas menuCanvas = AddUI<Canvas>("MenuCanvas", null, 1920, 1080);
		scene.logo = AddUI<MenuLogo>("MenuLogo", menuCanvas.transform, 600, 300);

		// Besides Start, this frame runs one FixedUpdate and Update for each active script, so
		// sticks may have moved a 60th of a second before Build returns.
		Engine.Frame(1 / 60f);
		// The pause menu is shown only through the MenuManager, once its Start has found its texts.
		scene.menuPause.gameObject.SetActive(false);
		return scene;
	}

	/// <summary>
	/// A stick figure with the children Stick.Start reads, in the order of its parts.
	/// </summary>
	private static Stick AddStick(string name, int ki, Game.Team team, Vector3 position)
	{
		GameObject root = new GameObject(name);
		Transform parts = new GameObject("Parts").transform;
		parts.SetParent(root.transform, false);
		foreach (string part in partNames)
		{
			SpriteRenderer sprite = Add<SpriteRenderer>(part, parts);
			if (part == "head")
			{
				Add<SpriteRenderer>("capSprite", sprite.transform);
			}
		}
		Add<SpriteRenderer>("shadow1", parts);
		Add<SpriteRenderer>("shadow2", parts);
		Add<SpriteRenderer>("control", parts);
		foreach (string frames in new[] { "heads", "caps" })
		{
			Transform holder = new GameObject(frames).transform;
			holder.SetParent(parts, false);
			for (int i = 0; i < 40; i++)
			{
				string frame = (frames == "heads" ? "Heads_" : "Caps_") + i;
				// Forty frames per holder, Heads_0 to Heads_39 and Caps_0 to Caps_39, each sprite
				// named like its object.
				Add<SpriteRenderer>(frame, holder).sprite = new Sprite { name = frame };
			}
		}
		Transform physic = new GameObject("Physic2D").transform;
		physic.SetParent(root.transform, false);
		for (int i = 0; i < 13; i++)
		{
			// Bodies step down 0.1 from y 1.4: head at 1.4, foot2 (index 12) at 0.2.
			Add<Rigidbody2D>(partNames[i], physic).transform.localPosition = new Vector3(0, 1.4f - i * 0.1f, 0);
		}
		Add<Rigidbody2D>("Floor", physic);
		Add<ParticleSystem>("SandParticlesRun", root.transform);

		Stick stick = root.AddComponent<Stick>();
		stick.KI = ki;
		stick.team = team;
		// Only team players are active; the referee and spectators are not.
		stick.active = team == Game.Team.Team1 || team == Game.Team.Team2;
		stick.speed = 0.05f;
		stick.pos3d = stick.runTo = stick.basePos = position;
		return stick;
	}

	private T Add<T>(string name) where T : Component
	{
		// Needs an object of this name made earlier; it adds to that object rather than creating
		// one.
		return GameObject.Find(name).AddComponent<T>();
	}

	private static T Add<T>(string name, Transform parent) where T : Component
	{
		GameObject gameObject = new GameObject(name);
		gameObject.transform.SetParent(parent, false);
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// A UI object: a RectTransform of the given size, and T on it.
	/// </summary>
	private static T AddUI<T>(string name, Transform parent, float width, float height) where T : Component
	{
		GameObject gameObject = new GameObject(name, typeof(RectTransform));
		gameObject.transform.SetParent(parent, false);
		((RectTransform)gameObject.transform).sizeDelta = new Vector2(width, height);
		// The constructor already gave a RectTransform, so AddUI<RectTransform> returns that one
		// instead of adding a second.
		return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
	}
}
