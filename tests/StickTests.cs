/*
 * Drives the shared match scene frame by frame and checks stick figure behaviour: staying within
 * each side of the court, spectators turning toward the ball, dive and faint passing through a
 * ragdoll and back to standing, multiplayer move messages, and which moves exclude each other or
 * running.
 */
using UnityEngine;
using Xunit;

public class StickTests
{
	/// <summary>
	/// Measures on the ground plane only, passing x and z and ignoring height.
	/// </summary>
	private static float Distance(Stick stick, float x, float z)
	{
		return Game.distance(stick.pos3d.x, stick.pos3d.z, x, z);
	}

	[Fact]
	public void PlayersRunToTheirTargetWithinTheirHalfAndSpectatorsFaceTheBall()
	{
		MatchScene scene = Match.Build();
		scene.game.start = 1;
		scene.ball.x = -2;
		scene.ball.z = 1;
		scene.players[0].runTo = new Vector3(-2, 0, 1);
		scene.players[1].runTo = new Vector3(3, 0, -1);

		Engine.Run(4);

		Assert.True(Distance(scene.players[0], -2, 1) <= 0.1f);
		// The target x = 3 is pulled back to -0.5, the edge of this player's side, while z = -1 is
		// kept, so the stick ends near (-0.5, -1).
		Assert.Equal(-0.5f, scene.players[1].runTo.x);
		Assert.True(Distance(scene.players[1], -0.5f, -1) <= 0.1f);
		Assert.Equal(0, scene.players[0].run);
		Stick spectator = scene.spectators[2];
		// The expected facing is the negated angle from the spectator to the ball in degrees,
		// clamped to 40..140 and compared to three decimal places.
		float facing = -Mathf.Rad2Deg * Mathf.Atan2(scene.ball.z - spectator.pos3d.z, scene.ball.x - spectator.pos3d.x);
		Assert.Equal(Mathf.Clamp(facing, 40, 140), spectator.rot3d, 3);
		Assert.InRange(spectator.rot3d, 40, 140);
	}

	[Fact]
	public void DiveAndFaintMoveThroughTheRagdollAndEndStanding()
	{
		MatchScene scene = Match.Build();
		Stick diver = scene.players[0];
		Stick fainter = scene.players[2];
		diver.runTo = new Vector3(-6, 0, 0);
		Vector3 start = diver.pos3d;
		diver.doDive();
		fainter.doFaint();
		Assert.True(diver.isPhysics() && fainter.isPhysics());
		// A non-kinematic head body shows the ragdoll physics is driving the figure.
		Assert.False(diver.transform.FindChild("Physic2D").FindChild("head").GetComponent<Rigidbody2D>().isKinematic);

		string diverStates = string.Empty;
		string fainterStates = string.Empty;
		// 300 frames at 1/60 s simulate five seconds.
		for (int frame = 0; frame < 300; frame++)
		{
			Engine.Frame(1 / 60f);
			diverStates = Track(diverStates, diver.dive != 0 ? "dive" : diver.standup != 0 ? "standup" : "0");
			fainterStates = Track(fainterStates, fainter.faint != 0 ? "faint" : fainter.standup != 0 ? "standup" : "0");
		}

		Assert.Equal(" dive standup 0", diverStates);
		Assert.Equal(" faint standup 0", fainterStates);
		// The diver must have been carried more than 0.5 from its start toward the target at x =
		// -6.
		Assert.True(Distance(diver, start.x, start.z) > 0.5f);
		Assert.False(diver.isPhysics());
		Assert.True(diver.transform.FindChild("Physic2D").FindChild("head").GetComponent<Rigidbody2D>().isKinematic);
	}

	private static string Track(string states, string state)
	{
		// Appends a state only when it differs from the last one, so " dive" plus "dive" stays "
		// dive" and a later "standup" gives " dive standup".
		return states.EndsWith(" " + state) ? states : states + " " + state;
	}

	[Fact]
	public void MultiplayerMovesOfTeam1AreSentAndStartTheSameMoveWhereReceived()
	{
		MatchScene scene = Match.Build();
		GameEngineSingleton<PlayerProfile>.Instance.isMultiplayer = true;
		PhotonNetwork.connected = true;

		scene.players[1].doBlock();

		// Single fails unless exactly one message was sent.
		PhotonView.Message message = Assert.Single(scene.game.photonView.sent);
		Assert.Equal("doBlock", message.methodName);
		Assert.Equal(PhotonTargets.Others, message.target);
		Assert.Equal(new object[] { 1 }, message.parameters);

		// Clearing the block first shows that receiving the message sets it again, and players[0]
		// staying at 0 shows the parameter picks the stick.
		scene.players[1].resetStats();
		scene.game.photonView.Receive(message.methodName, message.parameters);
		Assert.Equal(1, scene.players[1].block);
		Assert.Equal(0, scene.players[0].block);
	}

	[Fact]
	public void OnlyTeam1OfAConnectedMultiplayerMatchSendsItsMoves()
	{
		MatchScene scene = Match.Build();
		PlayerProfile profile = GameEngineSingleton<PlayerProfile>.Instance;
		profile.isMultiplayer = true;
		PhotonNetwork.connected = true;
		// Each of the three calls lacks one condition: another player, no connection, no
		// multiplayer.
		scene.players[2].doBlock();
		PhotonNetwork.connected = false;
		scene.players[0].doBlock();
		PhotonNetwork.connected = true;
		profile.isMultiplayer = false;
		scene.players[1].doBlock();

		Assert.Empty(scene.game.photonView.sent);
	}

	[Fact]
	public void PlayersStayOnTheirHalfUpToAFifthPastTheCourt()
	{
		MatchScene scene = Match.Build();
		scene.players[0].pos3d = scene.players[0].runTo = new Vector3(-20, 0, 20);
		scene.players[2].pos3d = scene.players[2].runTo = new Vector3(-3, 0, -20);
		scene.players[3].pos3d = scene.players[3].runTo = new Vector3(20, 0, 0);

		Engine.Frame(1 / 60f);

		// The factor 1.2 is a fifth beyond the court edge, and x = -3 for players[2] is pushed to
		// its side at 0.5.
		Assert.Equal(-Game.halfX * 1.2f, scene.players[0].pos3d.x, 2);
		Assert.Equal(Game.halfZ * 1.2f, scene.players[0].pos3d.z, 2);
		Assert.Equal(0.5f, scene.players[2].pos3d.x, 2);
		Assert.Equal(-Game.halfZ * 1.2f, scene.players[2].pos3d.z, 2);
		Assert.Equal(Game.halfX * 1.2f, scene.players[3].pos3d.x, 2);
	}

	[Fact]
	public void EachMoveClearsTheOthersAndOnlySomeMovesBlockRunning()
	{
		MatchScene scene = Match.Build();
		Stick stick = scene.players[0];
		stick.doBlock();
		Assert.False(stick.canRun());
		stick.doChearJump();
		Assert.Equal(0, stick.block);
		Assert.Equal(1, stick.chearJump);
		stick.doHoldBall(true);
		Assert.Equal(0, stick.chearJump);
		Assert.True(stick.canRun());
		stick.doWait(1.5f);
		// 1.5 is stored as 150, the argument times 100.
		Assert.Equal(150, stick.waitMs);
		Assert.False(stick.canRun());
	}

	[Fact]
	public void NoDiveTowardATargetWithinReachOrWhileAMoveBlocksRunning()
	{
		MatchScene scene = Match.Build();
		Stick stick = scene.players[0];
		// A target only 0.1 away counts as within reach, so no dive starts.
		stick.runTo = stick.pos3d + new Vector3(0.1f, 0, 0);
		stick.doDive();
		Assert.Equal(0, stick.dive);
		stick.runTo = stick.pos3d + new Vector3(-3, 0, 0);
		stick.doBlock();
		stick.doDive();
		Assert.Equal(0, stick.dive);
		Assert.Equal(1, stick.block);
	}
}
