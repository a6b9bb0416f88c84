using UnityEngine;

/// <summary>
/// The match on the object "Game": its clock, the court size, the statistics and the moves that
/// the other device sends in a multiplayer match.
/// </summary>
public class Game : Photon.MonoBehaviour
{
	public enum Team
	{
		Team1,
		Team2,
		Referee,
		Spectator
	}

	public enum Won
	{
		nothing,
		team1,
		team2
	}

	// Half the court's length (x, the net at 0) and width (z).
	public static float halfX = 8;
	public static float halfZ = 4;

	private static bool pause = false;

	public static float deltaTime
	{
		get { return Time.deltaTime; }
	}

	/// <summary>
	/// This frame as a multiple of a 60 fps frame.
	/// </summary>
	public static float deltaTimeFactor
	{
		get { return Time.deltaTime * 60; }
	}

	public static float distance(float x1, float z1, float x2, float z2)
	{
		return Mathf.Sqrt((x2 - x1) * (x2 - x1) + (z2 - z1) * (z2 - z1));
	}

	public static bool IsPause()
	{
		return pause;
	}

	public static void SetPause(bool p)
	{
		pause = p;
		Time.timeScale = p ? 0 : 1;
	}

	public AudioClip audioClipPain;
	public AudioClip audioClipPaingirl;
	public AudioClip audioClipChearClap;

	public int set = 1;
	// By team 1..2 and set 1..3; row 0 and column 0 stay unused.
	public int[,] stat_score = new int[3, 4];
	public int[] stat_setswon = new int[3];
	public int[] stat_powershot = new int[3];
	public int[] stat_servicewinners = new int[3];
	public int[] stat_net = new int[3];
	public int[] stat_out = new int[3];
	public int[] stat_blockgood = new int[3];
	public int[] stat_blockbad = new int[3];

	public int start = 0;
	public int service = 0;
	public Won won = Won.nothing;
	public int hasBall = -1;
	public int hasCtrl = 0;

	/// <summary>
	/// The team's points over all sets.
	/// </summary>
	public int Points(Team team)
	{
		int points = 0;
		for (int s = 1; s <= 3; s++)
		{
			points += stat_score[(int)team + 1, s];
		}
		return points;
	}

	public void UnloadOnShowInterstitial()
	{
		GameEngineSingleton<GameEngineAds>.Instance.ShowInterstitial();
	}

	private Stick Player(int KI)
	{
		foreach (Stick stick in FindObjectsOfType<Stick>())
		{
			if (stick.KI == KI && (stick.team == Team.Team1 || stick.team == Team.Team2))
			{
				return stick;
			}
		}
		return null;
	}

	// The moves that the other device's Stick sends.
	[PunRPC] public void doStand(int KI) { Player(KI).doStand(); }
	[PunRPC] public void doHoldBall(int KI, bool hold) { Player(KI).doHoldBall(hold); }
	[PunRPC] public void doServiceHandDown(int KI) { Player(KI).doServiceHandDown(); }
	[PunRPC] public void doServiceHandUp(int KI) { Player(KI).doServiceHandUp(); }
	[PunRPC] public void doBaggerDown(int KI) { Player(KI).doBaggerDown(); }
	[PunRPC] public void doBaggerUp(int KI) { Player(KI).doBaggerUp(); }
	[PunRPC] public void doHitJumpStart(int KI) { Player(KI).doHitJumpStart(false); }
	[PunRPC] public void doHitJumpLow(int KI) { Player(KI).doHitJumpLow(); }
	[PunRPC] public void doHitJumpHit(int KI) { Player(KI).doHitJumpHit(); }
	[PunRPC] public void doChearJump(int KI) { Player(KI).doChearJump(); }
	[PunRPC] public void doBlock(int KI) { Player(KI).doBlock(); }
	[PunRPC] public void doDive(int KI) { Player(KI).doDive(); }
	[PunRPC] public void doFaint(int KI) { Player(KI).doFaint(); }
	[PunRPC] public void doStandUp(int KI) { Player(KI).doStandUp(); }
}
