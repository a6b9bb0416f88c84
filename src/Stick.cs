/*
 * Animates a stick-figure player, spectator or referee made of 19 sprite parts. The parts are
 * posed as a 2D skeleton in polar coordinates, then drawn in 3D by giving each bone end a depth
 * and turning the figure around the vertical axis. Each FixedUpdate runs the same steps in order:
 * team clamping or spectator setup, turning, the state machine in Anim, picking a look target, and
 * drawing. The public do* methods set target joint angles and a state counter. The angles then
 * step toward those targets each tick, or are read from 13 Rigidbody2D bodies while diving or
 * fainting. Most pose changes by a Team1 figure in multiplayer are forwarded to other clients over
 * Photon RPCs.
 */
using System;
using UnityEngine;

public class Stick : MonoBehaviour {
	/// <summary>
	/// Part count; equals Part.EndOfArray and sizes every per-part array.
	/// </summary>
	private const int MAXParts = 19;
	private Transform transformParts;
	private Transform transformPhys;
	private Transform[] _part3d = new Transform[MAXParts];
	/// <summary>
	/// Physics bodies found under "Physic2D", in child order; the first 13 Part indices (head
	/// through foot2) address them, so the child order must follow the Part enum.
	/// </summary>
	private Transform[] _phys3d = new Transform[13];
	private Vector3[] _phys3dPos = new Vector3[13];
	private Quaternion[] _phys3dAng = new Quaternion[13];

	/// <summary>
	/// Current angle of each part relative to its parent, in degrees; AnimKinematic steps it toward
	/// the target fields below, and AnimPhysics overwrites indices 0..12 from the rigidbodies.
	/// </summary>
	private float[] _ang = new float[MAXParts];
	private Vector2[] _pos = new Vector2[MAXParts];
	/// <summary>
	/// Degrees per tick that AnimKinematic moves each joint toward its target; each pose method
	/// sets its own speed.
	/// </summary>
	private float _angleStep = 10f;
	/// <summary>
	/// Absolute 2D angle of each part, the sum of its own angle and all its ancestors' angles,
	/// rebuilt by AnimParts every tick.
	/// </summary>
	private float[] _inheretAng = new float[MAXParts];
	/// <summary>
	/// Full bone length per part; calcPos and Draw3d use half of it as the distance from the part's
	/// centre to either end.
	/// </summary>
	private float[] length3d;
	public int KI;
	public Game.Team team;
	/// <summary>
	/// Top speed per tick while walking; curSpeed eases toward it instead of jumping to it.
	/// </summary>
	public float speed = 0f;
	public bool active = false;
	public bool hasCap = false;
	public bool isGirl = false;
	public bool dontRun = false;
	public bool dontMove = false;
	public Vector3 introPos;
	public Vector3 basePos;
	[HideInInspector]
	public Vector3 basePosOrg;
	public Vector3 pos3d;
	public Vector3 runTo = Vector3.zero;
	public Vector2 runDir;
	public Vector3 posRightHand = Vector3.zero;
	public Vector3 posHead = Vector3.zero;
	public Vector3 posShadow = Vector3.zero;

	/// <summary>
	/// Depth (z) of each part's two ends before the figure is turned; left-side limbs are negative
	/// and right-side limbs positive, which gives the figure width in 3D.
	/// </summary>
	private float[] cord1z3d;
	private float[] cord2z3d;

	public float rot3d = 0f;
	public float curSpeed = 0f;
	/// <summary>
	/// The *now values are the angles actually drawn. They chase the matching target fields (rot3d,
	/// rot3dArmL, ...) by rot3dspeed degrees per tick in Rotations.
	/// </summary>
	private float rot3dnow = 0f;
	private float rot3dArmLnow = 0f;
	private float rot3dArmRnow = 0f;
	private float rot3dLegLnow = 0f;
	private float rot3dLegRnow = 0f;
	private float rot3dspeed = 0f;
	private float rot3dArmL = 0f;
	private float rot3dArmR = 0f;
	private float rot3dLegL = 0f;
	private float rot3dLegR = 0f;
	private float rot3dorg = 0f;

	/// <summary>
	/// State counters: zero means off, and a non-zero value is a step within that animation. Anim
	/// checks them in a fixed priority order, and resetStats clears them all at once.
	/// </summary>
	public int run = 0;
	public int dive = 0;
	public int faint = 0;
	public int standup = 0;
	public int holdBall = 0;
	public int bagger = 0;
	public int hitJump = 0;
	public bool hitJumpLow = false;
	public int hitPrep = 0;
	public int chearJump = 0;
	public int block = 0;
	public int waitMs = 0;
	public int clap = 0;
	public int refhand = 0;

	[HideInInspector]
	public float timer = 0;
	[HideInInspector]
	public float life = 0;
	/// <summary>
	/// Ticks since the last run-phase switch; resetStats sets it to 99 so the next walking tick
	/// picks a run pose at once.
	/// </summary>
	float runCnt = 0;
	/// <summary>
	/// Phase for idle and hold-ball swaying, started at a random value so figures do not sway in
	/// sync.
	/// </summary>
	float waitingTimer = 0;

	public bool rotationLocked = false;

	/// <summary>
	/// Target joint angles, named by parent and child part. AnimKinematic reads them in Part index
	/// order: b1h is head, b1 is body1, b1b2 is body2, and so on up to hair2.
	/// </summary>
	private float b1h;
	private float b1;
	private float b1b2;
	private float b2l1;
	private float b2l2;
	private float l1l3;
	private float l2l4;
	private float b1a1;
	private float b1a2;
	private float a1a3;
	private float a2a4;
	private float l3f1;
	private float l4f2;
	private float a3h1;
	private float a4h2;
	private float boob1;
	private float boob2;
	private float hair1;
	private float hair2;

	private Transform shadow1;
	private Transform shadow2;
	private Transform control;


	private SpriteRenderer headSprite;
	private SpriteRenderer capSprite;
	private Sprite[] heads;
	private Sprite[] caps;
	private int inxHeadLast = 0;

	private Ball ball;
	private Game game;

	private ParticleSystem sandRun;
	private ParticleSystem sandDive;

	private AudioClip audioClipGrunt;

	private Vector3 diveTo = Vector3.zero;
	private bool onlyMoveHead = false;
	private string gizmo;

	/// <summary>
	/// Index order must match the order of the sprite children under "Parts", the target list in
	/// AnimKinematic and, for the first 13, the physics bodies; parts below arm1 are treated as
	/// vertical.
	/// </summary>
	private enum Part {
		head = 0,
		body1 = 1, body2 = 2,
		leg1 = 3, leg2 = 4, leg3 = 5, leg4 = 6, // legs must be the same length as they share it
		arm1 = 7, arm2 = 8,          // arms must be the same length as they share it
		arm3 = 9, arm4 = 10,
		foot1 = 11, foot2 = 12,
		hand1 = 13, hand2 = 14,
		boob1 = 15, boob2 = 16,
		hair1 = 17, hair2 = 18,
		EndOfArray      // Used to determine end of array
	}

	/// <summary>
	/// Where calcPos joins a child to its parent: Start and End are the parent's two bone ends, Mid
	/// is its centre, and EndUp is End with the child flipped 180 degrees.
	/// </summary>
	private enum Attach {
		Start = 0,
		End = 1,
		EndUp = 2,
		Mid = 3
	}

	/// <summary>
	/// Builds the skeleton data, colours and hides sprites, collects head and cap sprites, records
	/// the rest pose of the physics bodies, and looks up the Ball, Game and sand particle objects;
	/// Draw3d, Anim and Rotations rely on all of these.
	/// </summary>
	void Start() {
		// Create parts and find other components.
		_part3d = new Transform[MAXParts];
		_phys3d = new Transform[13];
		_phys3dPos = new Vector3[13];
		_phys3dAng = new Quaternion[13];

		_inheretAng = new float[MAXParts];
		_ang = new float[MAXParts];
		_pos = new Vector2[MAXParts];

		length3d = new float[MAXParts];
		cord1z3d = new float[MAXParts];
		cord2z3d = new float[MAXParts];

		length3d[(int)Part.head] = 1.4f;
		length3d[(int)Part.body1] = 0.6f; length3d[(int)Part.body2] = 0.6f;
		length3d[(int)Part.arm1] = 0.6f; length3d[(int)Part.arm2] = 0.6f; length3d[(int)Part.arm3] = 0.6f; length3d[(int)Part.arm4] = 0.6f;
		length3d[(int)Part.leg1] = 0.8f; length3d[(int)Part.leg2] = 0.8f; length3d[(int)Part.leg3] = 0.8f; length3d[(int)Part.leg4] = 0.8f;
		length3d[(int)Part.foot1] = 0.6f; length3d[(int)Part.foot2] = 0.6f;
		length3d[(int)Part.hand1] = 0.1f; length3d[(int)Part.hand2] = 0.1f;
		length3d[(int)Part.boob1] = 0.7f; length3d[(int)Part.boob2] = 0.7f;
		length3d[(int)Part.hair1] = 1.0f; length3d[(int)Part.hair2] = 0.8f;

		cord1z3d[(int)Part.leg1] = -0.1f; cord2z3d[(int)Part.leg1] = -0.3f;
		cord1z3d[(int)Part.leg3] = -0.35f; cord2z3d[(int)Part.leg3] = -0.65f;
		cord1z3d[(int)Part.foot1] = -0.6f; cord2z3d[(int)Part.foot1] = -0.75f;

		cord1z3d[(int)Part.leg2] = 0.1f; cord2z3d[(int)Part.leg2] = 0.3f;
		cord1z3d[(int)Part.leg4] = 0.35f; cord2z3d[(int)Part.leg4] = 0.65f;
		cord1z3d[(int)Part.foot2] = 0.6f; cord2z3d[(int)Part.foot2] = 0.75f;

		cord1z3d[(int)Part.arm1] = 0.0f; cord2z3d[(int)Part.arm1] = -0.5f;
		cord1z3d[(int)Part.arm3] = -0.5f; cord2z3d[(int)Part.arm3] = -0.7f;
		cord1z3d[(int)Part.hand1] = -0.7f; cord2z3d[(int)Part.hand1] = -0.7f;

		cord1z3d[(int)Part.arm2] = 0.0f; cord2z3d[(int)Part.arm2] = 0.5f;
		cord1z3d[(int)Part.arm4] = 0.5f; cord2z3d[(int)Part.arm4] = 0.7f;
		cord1z3d[(int)Part.hand2] = 0.7f; cord2z3d[(int)Part.hand2] = 0.7f;

		cord1z3d[(int)Part.boob1] = -0.2f; cord2z3d[(int)Part.boob1] = -0.2f;
		cord1z3d[(int)Part.boob2] = 0.2f; cord2z3d[(int)Part.boob2] = 0.2f;

		cord1z3d[(int)Part.hair1] = 0.0f; cord2z3d[(int)Part.hair1] = 0.0f;
		cord1z3d[(int)Part.hair2] = 0.0f; cord2z3d[(int)Part.hair2] = 0.0f;

		hair1 = -150;
		hair2 = 45;
		_ang[(int)Part.hair1] = hair1;
		_ang[(int)Part.hair2] = hair2;

		// Random start phase, in 0..1.7, so idle sway differs between figures.
		waitingTimer = UnityEngine.Random.Range(0, 1.7f);
		basePosOrg = basePos;

		transformParts = transform.FindChild("Parts");
		// Random dark colour (each channel at most 0.8) for spectators; teams take their profile
		// colours, scaled from 0..255 to 0..1.
		Color c = new Color(UnityEngine.Random.Range(0f, 0.8f), UnityEngine.Random.Range(0f, 0.8f), UnityEngine.Random.Range(0f, 0.8f));
		if (team == Game.Team.Team1) {
			c = new Color(GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.r / 255f, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.g / 255f, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.b / 255f);
		} else if (team == Game.Team.Team2) {
			c = new Color(GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.r / 255f, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.g / 255f, GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.b / 255f);
		} else if (team == Game.Team.Referee) {
			c = new Color(0.8f, 0.8f, 0.4f);
		}

		int enm = 0;
		// Sprite children other than shadow1, shadow2 and control are assigned to Part indices in
		// child order. Because head is index 0, a spectator's random isGirl is decided before the
		// boob and hair sprites are coloured or hidden.
		foreach (Transform t in transformParts) {
			SpriteRenderer sr = t.GetComponent<SpriteRenderer>();
			if (sr != null) {
				Transform p = t;
				if (p.name == "shadow1") {
					shadow1 = p;
				} else if (p.name == "shadow2") {
					shadow2 = p;
				} else if (p.name == "control") {
					control = p;
				} else {
					// Colouring rules: upper legs get the team colour; for boys boob and hair are
					// hidden; for girls body1 and boobs get the team colour and hair is dark grey;
					// a boy's body1 keeps its own colour; all other parts are black.
					_part3d[enm] = p;
					Part pp = (Part)enm;
					if (pp == Part.leg1 || pp == Part.leg2) {
						sr.color = c;
					} else if (pp == Part.boob1 || pp == Part.boob2 || pp == Part.hair1 || pp == Part.hair2 || pp == Part.body1) {
						if (!isGirl && pp != Part.body1) {
							_part3d[enm].GetComponent<SpriteRenderer>().enabled = false;
						} else if (isGirl && pp != Part.hair1 && pp != Part.hair2) {
							sr.color = c;
						} else if (pp == Part.hair1 || pp == Part.hair2) {
							sr.color = new Color(0.12f, 0.12f, 0.12f);
						}
					} else if (pp == Part.head) {
						headSprite = sr;
						capSprite = _part3d[enm].FindChild("capSprite").GetComponent<SpriteRenderer>();
						capSprite.color = c;
						if (team == Game.Team.Spectator) {
							// Integer Random.Range excludes its maximum, so this is one chance in
							// three of a cap; only capless spectators can then become girls, with
							// even odds.
							hasCap = UnityEngine.Random.Range(0, 3) == 1;
							if (!hasCap) {
								isGirl = !(UnityEngine.Random.Range(0, 2) == 0);
							}
						}
					} else {
						sr.color = Color.black;
					}
					enm++;
				}
			} else if (t.name == "heads") {
				// Child names of the form "Heads_N" fill slot N of a 40-slot array; a name that
				// does not parse as a number throws. The container is then hidden, since the
				// sprites are only used as a source for headSprite.
				heads = new Sprite[40];
				foreach (Transform tt in t) {
					int i = int.Parse(tt.name.Replace("Heads_", string.Empty));
					heads[i] = tt.GetComponent<SpriteRenderer>().sprite;
				}
				t.gameObject.SetActive(false);
			} else if (t.name == "caps") {
				caps = new Sprite[40];
				foreach (Transform tt in t) {
					int i = int.Parse(tt.name.Replace("Caps_", string.Empty));
					caps[i] = tt.GetComponent<SpriteRenderer>().sprite;
				}
				t.gameObject.SetActive(false);
			}
		}

		int enm2 = 0;
		transformPhys = transform.FindChild("Physic2D");
		// Records each body's start position, raised by basePos.y, and its rotation; setPhysics
		// restores this rest pose every time it switches.
		foreach (Transform t in transformPhys) {
			Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
			if (rb != null && t.name != "Floor") {
				_phys3d[enm2] = t;
				_phys3dPos[enm2] = t.position + new Vector3(0, basePos.y, 0);
				_phys3dAng[enm2] = t.rotation;
				enm2++;
			}
		}


		// Starts in kinematic mode so the bodies stay still until a dive or faint.
		setPhysics(false);
		transformParts.rotation = Quaternion.Euler(0, 0, 0);
		transformParts.localScale = new Vector3(0.2f, 0.25f, 0.2f);
		shadow1.localScale = new Vector3(2, 2, 1);
		shadow1.localRotation = Quaternion.Euler(90, 345, 0);
		shadow2.localScale = new Vector3(2, 2, 1);
		shadow2.localRotation = Quaternion.Euler(90, 15, 0);
		control.localScale = new Vector3(10, 10, 1);
		transformParts.position = pos3d;
		ball = GameObject.Find("Ball").GetComponent<Ball>();
		game = GameObject.Find("Game").GetComponent<Game>();
		sandRun = transform.FindChild("SandParticlesRun").GetComponent<ParticleSystem>();
		sandDive = GameObject.Find("SandParticlesDive").GetComponent<ParticleSystem>();
		sandRun.startColor = new Color(GameEngineSingleton<PlayerProfile>.Instance.selectedLocationDefinition.sandR / 255f, GameEngineSingleton<PlayerProfile>.Instance.selectedLocationDefinition.sandG / 255f, GameEngineSingleton<PlayerProfile>.Instance.selectedLocationDefinition.sandB / 255f);
		sandDive.startColor = sandRun.startColor;
	}

	void OnDrawGizmos() {
		if (!active) return;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(new Vector3(pos3d.x, 0, pos3d.z), runTo);
		Gizmos.DrawSphere(runTo, 0.08f);
	}




	/// <summary>
	/// Switches the 13 bodies between being simulated (phys true) and kinematic. Either way it
	/// snaps them back to the rest pose recorded in Start, so each dive or faint starts from the
	/// same shape; it expects all 13 slots to be filled.
	/// </summary>
	public void setPhysics(bool phys) {
		int enm = 0;
		foreach (Transform t in _phys3d) {
			Rigidbody2D p = t.GetComponent<Rigidbody2D>();
			p.isKinematic = !phys;
			t.position = _phys3dPos[enm];
			t.rotation = _phys3dAng[enm];
			enm++;
		}
	}

	/// <summary>
	/// Dive and faint are the only states whose pose comes from the rigidbodies.
	/// </summary>
	public bool isPhysics() {
		return dive != 0 || faint != 0;
	}

	/// <summary>
	/// Order matters: Rotations turns toward the rot3d chosen by LookAt on the previous tick, and
	/// Anim must update _pos and _ang before Draw3d reads them.
	/// </summary>
	void FixedUpdate() {
		life += Game.deltaTime;
		timer += Game.deltaTime;

		if (team == Game.Team.Team1 || team == Game.Team.Team2) {
			Player();
		} else {
			SpectatorAndReferee();
		}
		Rotations();
		Anim();
		LookAt();
		Draw3d();
	}

	/// <summary>
	/// Keeps the figure and its run target on its own side: Team1 between -1.2·halfX and -0.5,
	/// Team2 between 0.5 and 1.2·halfX, so neither comes closer than 0.5 to x = 0; z is clamped to
	/// ±1.2·halfZ.
	/// </summary>
	private void Player() {
		if (team == Game.Team.Team1) {
			pos3d.x = Mathf.Clamp(pos3d.x, -Game.halfX * 1.2f, -0.5f);
			runTo.x = Mathf.Clamp(runTo.x, -Game.halfX * 1.2f, -0.5f);
		} else if (team == Game.Team.Team2) {
			pos3d.x = Mathf.Clamp(pos3d.x, 0.5f, Game.halfX * 1.2f);
			runTo.x = Mathf.Clamp(runTo.x, 0.5f, Game.halfX * 1.2f);
		}

		pos3d.z = Mathf.Clamp(pos3d.z, -Game.halfZ * 1.2f, Game.halfZ * 1.2f);
		runTo.z = Mathf.Clamp(runTo.z, -Game.halfZ * 1.2f, Game.halfZ * 1.2f);
	}

	/// <summary>
	/// For the first half second the figure faces 90 degrees with no turning, because now and
	/// target are set together. Between 0.5 and 1 second legs are frozen; nothing here clears
	/// onlyMoveHead again, only doFaint does.
	/// </summary>
	private void SpectatorAndReferee() {
		if (life < 0.5f) {
			rot3dnow = rot3d = 90;
		} else if (life < 1) {
			onlyMoveHead = true;
		}
	}

	/// <summary>
	/// Turns the drawn facing and limb twists toward their targets by rot3dspeed per tick, snapping
	/// once the gap is smaller than one step.
	/// </summary>
	private void Rotations() {
		float dir = 1;
		// Unwrap so the turn takes the short way. Example: now 170, target -170: the gap 340
		// exceeds 180, so now becomes -190; the gap is then 20, and with speed 10 the next value
		// is -180.
		while (Mathf.Abs(rot3dnow - rot3d) > 180 && rot3dnow > 0) {
			rot3dnow -= 360;
		}
		while (Mathf.Abs(rot3dnow - rot3d) > 180 && rot3dnow < 0) {
			rot3dnow += 360;
		}

		// Only the body facing is unwrapped; the limb twists below are small offsets and are
		// stepped directly.
		if (Mathf.Abs(rot3dnow - rot3d) >= rot3dspeed) {
			rot3dnow += (rot3dnow < rot3d ? rot3dspeed : -rot3dspeed) * dir;
		} else {
			rot3dnow = rot3d;
		}

		if (Mathf.Abs(rot3dArmLnow - rot3dArmL) >= rot3dspeed) {
			rot3dArmLnow += (rot3dArmLnow < rot3dArmL ? rot3dspeed : -rot3dspeed) * dir;
		} else {
			rot3dArmLnow = rot3dArmL;
		}

		if (Mathf.Abs(rot3dArmRnow - rot3dArmR) >= rot3dspeed) {
			rot3dArmRnow += (rot3dArmRnow < rot3dArmR ? rot3dspeed : -rot3dspeed) * dir;
		} else {
			rot3dArmRnow = rot3dArmR;
		}

		if (Mathf.Abs(rot3dLegLnow - rot3dLegL) >= rot3dspeed) {
			rot3dLegLnow += (rot3dLegLnow < rot3dLegL ? rot3dspeed : -rot3dspeed) * dir;
		} else {
			rot3dLegLnow = rot3dLegL;
		}

		if (Mathf.Abs(rot3dLegRnow - rot3dLegR) >= rot3dspeed) {
			rot3dLegRnow += (rot3dLegRnow < rot3dLegR ? rot3dspeed : -rot3dspeed) * dir;
		} else {
			rot3dLegRnow = rot3dLegR;
		}
	}

	/// <summary>
	/// Derives each joint's angle relative to its parent from the rigidbodies' z rotations.
	/// eulerAngles lie in 0..360, so these differences can range from -360 to 360; doStandUp and
	/// the dive branch of Anim unwrap body1 afterwards.
	/// </summary>
	private void AnimPhysics() {
		b1 = _phys3d[1].localRotation.eulerAngles.z;
		b1h = _phys3d[0].localRotation.eulerAngles.z - b1;
		b1b2 = _phys3d[2].localRotation.eulerAngles.z - b1;
		b2l1 = _phys3d[3].localRotation.eulerAngles.z - _phys3d[2].localRotation.eulerAngles.z;
		b2l2 = _phys3d[4].localRotation.eulerAngles.z - _phys3d[2].localRotation.eulerAngles.z;
		l1l3 = _phys3d[5].localRotation.eulerAngles.z - _phys3d[3].localRotation.eulerAngles.z;
		l2l4 = _phys3d[6].localRotation.eulerAngles.z - _phys3d[4].localRotation.eulerAngles.z;
		l3f1 = _phys3d[11].localRotation.eulerAngles.z - _phys3d[5].localRotation.eulerAngles.z;
		l4f2 = _phys3d[12].localRotation.eulerAngles.z - _phys3d[6].localRotation.eulerAngles.z;
		b1a1 = _phys3d[7].localRotation.eulerAngles.z - _phys3d[1].localRotation.eulerAngles.z;
		b1a2 = _phys3d[8].localRotation.eulerAngles.z - _phys3d[1].localRotation.eulerAngles.z;
		a1a3 = _phys3d[9].localRotation.eulerAngles.z - _phys3d[7].localRotation.eulerAngles.z;
		a2a4 = _phys3d[10].localRotation.eulerAngles.z - _phys3d[8].localRotation.eulerAngles.z;
		// Same order as the Part enum for indices 0..12; hands, boobs and hair keep their
		// kinematic angles during physics.
		float[] angs = new float[] { b1h, b1, b1b2, b2l1, b2l2, l1l3, l2l4, b1a1, b1a2, a1a3, a2a4, l3f1, l4f2 };

		for (int i = 0; i < angs.Length; i++) {
			_ang[i] = angs[i];
		}

		AnimParts();
	}

	/// <summary>
	/// Moves every joint angle toward its target by _angleStep, snapping when closer than one step.
	/// Example: angle 0, target -75, step 5 takes 15 ticks.
	/// </summary>
	private void AnimKinematic() {
		float dir = 1;
		float[] angs = new float[] { b1h, b1, b1b2, b2l1, b2l2, l1l3, l2l4, b1a1, b1a2, a1a3, a2a4, l3f1, l4f2, a3h1, a4h2, boob1, boob2, hair1, hair2 };
		for (int i = 0; i < angs.Length; i++) {
			float deg = angs[i];
			if (Mathf.Abs(_ang[i] - deg) < _angleStep) {
				_ang[i] = deg;
			} else if (_ang[i] < deg) {
				_ang[i] += _angleStep * dir;
			} else if (_ang[i] > deg) {
				_ang[i] -= _angleStep * dir;
			}
		}

		AnimParts();
	}

	/// <summary>
	/// Rebuilds every part's 2D centre and absolute angle from the joint angles. body1 is the root:
	/// its position is never written and stays at the array default (0,0), and its absolute angle
	/// is its own angle.
	/// </summary>
	private void AnimParts() {
		for (int i = 0; i < MAXParts; i++) {
			_inheretAng[i] = 0;
		}
		// We love polar coordinates!
		_inheretAng[1] = _ang[1];
		// Each call needs its parent already placed, so parents come before children: body1, then
		// body2, then the legs, arms, feet and hands.
		calcPos(Part.body1, Part.head, Attach.Start);
		calcPos(Part.body1, Part.body2, Attach.End);
		calcPos(Part.body2, Part.leg1, Attach.End);
		calcPos(Part.leg1, Part.leg3, Attach.End);
		calcPos(Part.body2, Part.leg2, Attach.End);
		calcPos(Part.leg2, Part.leg4, Attach.End);
		calcPos(Part.body1, Part.arm1, Attach.Mid);
		calcPos(Part.arm1, Part.arm3, Attach.End);
		calcPos(Part.body1, Part.arm2, Attach.Mid);
		calcPos(Part.arm2, Part.arm4, Attach.End);
		calcPos(Part.leg3, Part.foot1, Attach.End);
		calcPos(Part.leg4, Part.foot2, Attach.End);
		calcPos(Part.arm3, Part.hand1, Attach.End);
		calcPos(Part.arm4, Part.hand2, Attach.End);
		if (isGirl) {
			calcPos(Part.body2, Part.boob1, Attach.Start);
			calcPos(Part.body2, Part.boob2, Attach.Start);
			calcPos(Part.head, Part.hair1, Attach.Mid);
			calcPos(Part.hair1, Part.hair2, Attach.End);
		}
		// Idle head bob. It does not build up over time because calcPos recomputes _pos[0] each
		// tick before this offset is added; the offset is at most ±0.05 on each axis.
		if (run == 0) {
			_pos[0].x += Mathf.Cos(waitingTimer * 0.7f) * 0.05f;
			_pos[0].y += Mathf.Cos(waitingTimer * 1.1f) * 0.05f;
		}
	}

	/// <summary>
	/// Head, body and leg bones hang along the y axis at angle 0; arms, feet, hands, boobs and hair
	/// lie along x, so 90 degrees is added to them.
	/// </summary>
	private bool isVertical(Part part) {
		return part < Part.arm1;
	}

	/// <summary>
	/// Places nextPart's centre so one end sits on the chosen point of mainPart, using polar
	/// offsets of half the bone lengths. Example: body1 at (0,0), length 0.6, all angles 0; End
	/// gives the joint (0,-0.3), body2's half length is 0.3, so body2's centre is (0,-0.6).
	/// </summary>
	private void calcPos(Part mainPart, Part nextPart, Attach attach) {
		int main = (int)mainPart;
		int next = (int)nextPart;
		float c = length3d[main] / 2;
		float rot3d = isVertical(mainPart) ? 0 : 90;
		float differenceArmStart = 0;
		float differenceArmEnd = 0;
		float differenceX = 0;
		float differenceY = 0;
		// Start is the parent's +y end at angle 0, e.g. the top of body1 where the head sits; End
		// is the opposite end.
		if (attach == Attach.Start) {
			differenceX = -Mathf.Sin(0.0174532925f * (_inheretAng[main] + rot3d)) * c + _pos[main].x;
			differenceY = Mathf.Cos(0.0174532925f * (_inheretAng[main] + rot3d)) * c + _pos[main].y;
		} else if (attach == Attach.End || attach == Attach.EndUp) {
			differenceArmEnd = Mathf.Sin(0.0174532925f * (_inheretAng[main] + rot3d)) * c + _pos[main].x;
			differenceArmStart = -Mathf.Cos(0.0174532925f * (_inheretAng[main] + rot3d)) * c + _pos[main].y;
		}
		c = length3d[next] / 2;
		rot3d = isVertical(nextPart) ? 0 : 90;
		rot3d += attach == Attach.EndUp ? 180 : 0;
		// Offset from the joint to the child's centre along the child's absolute angle, which is
		// its own angle plus the parent's inherited angle.
		float deltaPosX = -Mathf.Sin(0.0174532925f * (_ang[next] + _inheretAng[main] + rot3d)) * c;
		float deltaPosY = Mathf.Cos(0.0174532925f * (_ang[next] + _inheretAng[main] + rot3d)) * c;

		// The sign decides which side of the joint the child extends to: vertical children
		// attached at End hang below it, and at Start or Mid they rise above. Horizontal children
		// subtract the offset in every case; for an arm at angle 0 on body1's centre this puts the
		// arm's centre at (+0.3, 0).
		if (isVertical(nextPart)) {
			if (attach == Attach.End || attach == Attach.EndUp) {
				_pos[(int)next].Set(differenceArmEnd - deltaPosX, differenceArmStart - deltaPosY);
			} else if (attach == Attach.Start) {
				_pos[(int)next].Set(differenceX + deltaPosX, differenceY + deltaPosY);
			} else {
				_pos[(int)next].Set(_pos[(int)main].x + deltaPosX, _pos[(int)main].y + deltaPosY);
			}
		} else {
			if (attach == Attach.End || attach == Attach.EndUp) {
				_pos[(int)next].Set(differenceArmEnd - deltaPosX, differenceArmStart - deltaPosY);
			} else if (attach == Attach.Start) {
				_pos[(int)next].Set(differenceX - deltaPosX, differenceY - deltaPosY);
			} else {
				_pos[(int)next].Set(_pos[(int)main].x - deltaPosX, _pos[(int)main].y - deltaPosY);
			}
		}

		// Children read this as their parent's absolute angle, which is why calcPos calls must go
		// parent first.
		_inheretAng[(int)next] = _ang[next] + _inheretAng[main];
	}

	/// <summary>
	/// Chooses the point to face and stores it as the target rot3d. Rotations then turns toward it
	/// on later ticks.
	/// </summary>
	private void LookAt() {
		runTo.y = 0;
		if (isPhysics() || standup != 0 || chearJump != 0 || rotationLocked) {
			return;
		}

		// If no rule below matches, lookAt stays at the origin and the figure faces the world
		// origin.
		Vector3 lookAt = Vector3.zero;
		if (run != 0 || isPhysics()) {
			lookAt.Set(runTo.x, 0, runTo.z);
		} else {
			if (team == Game.Team.Spectator && (game.start != 0 || game.service != 0)) {
				lookAt.Set(ball.x, 0, ball.z);
			} else if (team == Game.Team.Referee && (game.start != 0 || game.service != 0)) {
				lookAt.Set(ball.x, 0, ball.z);
			} else if (game.won != Game.Won.nothing) {
				lookAt.Set(0, 0, -10);
			} else if (active && game.hasBall != KI && game.service == 0) {
				lookAt.Set(ball.x, 0, ball.z);
			}
		}

		SetRot3d(lookAt);
		if (team == Game.Team.Spectator) {
			rot3d = Mathf.Clamp(rot3d, 40, 140);
		}
	}

	/// <summary>
	/// Converts a ground point into a facing angle in degrees around y. Example: a target in +x
	/// gives 0; a target in -z from the figure gives +90, the facing spectators start with and are
	/// clamped around.
	/// </summary>
	public void SetRot3d(Vector3 lookAt) {
		rot3d = -57.2957795f * Mathf.Atan2(lookAt.z - pos3d.z, lookAt.x - pos3d.x);
	}

	/// <summary>
	/// Projects each 2D bone into 3D and sets its sprite's position, scale and z rotation. It then
	/// places the shadows and control marker and picks the head sprite that matches the facing.
	/// </summary>
	private void Draw3d()
	{
		transformParts.position = new Vector3(pos3d.x, 0.6f + pos3d.y, pos3d.z);
		// Every part's x is taken relative to body2, so the figure turns around its hips; y is not
		// shifted.
		Vector2 pos0 = _pos[(int)Part.body2];
		for (int inx = 0; inx < MAXParts; inx++) {
			float rotThis = rot3dnow;
			Part enm = (Part)inx;
			if (enm == Part.arm1 || enm == Part.arm3 || enm == Part.hand1 || enm == Part.boob1) {
				rotThis += rot3dArmLnow;
			} else if (enm == Part.arm2 || enm == Part.arm4 || enm == Part.hand2 || enm == Part.boob2) {
				rotThis += rot3dArmRnow;
			} else if (enm == Part.leg1 || enm == Part.leg3 || enm == Part.foot1) {
				rotThis += rot3dLegLnow;
			} else if (enm == Part.leg2 || enm == Part.leg4 || enm == Part.foot2) {
				rotThis += rot3dLegRnow;
			}
			if (enm == Part.foot1) {
				rotThis -= 10;
			} else if (enm == Part.foot2) {
				rotThis += 10;
			}


			// Frozen legs keep whatever transforms they had on the last tick they were drawn.
			if (onlyMoveHead && (enm == Part.leg1 || enm == Part.leg3 || enm == Part.foot1 || enm == Part.leg2 || enm == Part.leg4 || enm == Part.foot2)) {
				continue;
			}

			float radian = 0.0174532925f * _inheretAng[(int)inx];
			Vector2 pos = _pos[inx];
			pos.x -= pos0.x;
			Vector3 cord1 = new Vector3();
			Vector3 cord2 = new Vector3();
			// The bone's two ends in 2D, each paired with its fixed depth from cord1z3d and
			// cord2z3d.
			if (isVertical(enm)) {
				cord1.Set(pos.x - (float)Math.Sin(radian) * (length3d[(int)inx] / 2),
							pos.y + (float)Math.Cos(radian) * (length3d[(int)inx] / 2),
							cord1z3d[inx]);
				cord2.Set(pos.x + (float)Math.Sin(radian) * (length3d[(int)inx] / 2),
							pos.y - (float)Math.Cos(radian) * (length3d[(int)inx] / 2),
							cord2z3d[inx]);
			} else {
				radian += 1.570796f; // Hor must add 90 degree
				cord1.Set(pos.x - (float)Math.Sin(radian) * (length3d[(int)inx] / 2),
							pos.y + (float)Math.Cos(radian) * (length3d[(int)inx] / 2),
							cord1z3d[inx]);
				cord2.Set(pos.x + (float)Math.Sin(radian) * (length3d[(int)inx] / 2),
							pos.y - (float)Math.Cos(radian) * (length3d[(int)inx] / 2),
							cord2z3d[inx]);
			}
			Vector3 cord1rot = cord1;
			Vector3 cord2rot = cord2;
			// Rotation around the vertical axis: x' = x·cos − z·sin and z' = x·sin + z·cos. Here
			// the variable radian holds the cosine, not an angle.
			radian = Mathf.Cos(0.0174532925f * rotThis);
			float y = Mathf.Sin(0.0174532925f * rotThis);
			cord1rot.x = cord1.x * radian - cord1.z * y;
			cord1rot.z = cord1.x * y + cord1.z * radian;
			cord2rot.x = cord2.x * radian - cord2.z * y;
			cord2rot.z = cord2.x * y + cord2.z * radian;

			if (enm == Part.leg1 || enm == Part.leg3 || enm == Part.foot1 || enm == Part.leg2 || enm == Part.leg4 || enm == Part.foot2) {
				// When running toward -z or mostly sideways, leg ends are lowered in proportion to
				// their depth, which tilts the legs.
				if (runDir.y < 0 || Mathf.Abs(runDir.x) > Mathf.Abs(runDir.y)) {
					cord1rot.y -= cord1rot.z * 0.2f;
					cord2rot.y -= cord2rot.z * 0.2f;
				}
			}


			Vector3 vc = new Vector3((cord1rot.x + (cord2rot.x - cord1rot.x) / 2),
									(cord1rot.y + (cord2rot.y - cord1rot.y) / 2),
									(cord1rot.z + (cord2rot.z - cord1rot.z) / 2));
			// Only the projected x/y direction sets the sprite's length and rotation; depth only
			// affects z ordering below.
			float xdist = cord2rot.x - cord1rot.x;
			float ydist = cord2rot.y - cord1rot.y;
			Vector2 v2 = new Vector2(xdist, ydist);
			float length = v2.magnitude * 3;
			v2.Normalize();
			// Finds the angle that turns the sprite's downward local axis (0,-1) onto the bone
			// direction. asin alone only covers downward-pointing bones, so for upward ones the
			// angle becomes π − asin. The two branches agree modulo 2π; example: direction
			// (-0.707, 0.707) gives 225 degrees.
			float angleResult = (float)Math.Asin(v2.x);
			if (xdist < 0 && ydist > 0) {
				angleResult = (float)Math.PI - angleResult;
			}
			if (xdist > 0 && ydist > 0) {
				angleResult = -((float)Math.PI + angleResult);
			}
			// Depth comes from the end farther from the centre plane. Boobs fade to zero depth
			// when the figure faces the viewer, and the first hair part is pushed 0.25 behind,
			// before everything is scaled by 0.25.
			float z = 0;
			if (Mathf.Abs(cord1rot.z) > Mathf.Abs(cord2rot.z)) {
				z = -cord1rot.z;
			} else {
				z = -cord2rot.z;
			}
			if (enm == Part.boob1 || enm == Part.boob2) {
				z *= Mathf.Abs(Mathf.Sin(0.0174532925f * rot3dnow));
			}
			if (enm == Part.hair1) {
				z = Mathf.Max(-cord1rot.z, -cord2rot.z) + 0.25f;
			}
			z *= 0.25f;
			// posHead and posRightHand are written here for other code to read, as world positions
			// of those sprites.
			_part3d[inx].transform.localPosition = new Vector3(vc.x, vc.y, z);
			if (enm == Part.head) {
				posHead = _part3d[inx].transform.TransformPoint(0f, 0f, 0f);
			} else if (enm == Part.hand2) {
				posRightHand = _part3d[inx].transform.TransformPoint(0f, 0f, -cord1rot.z);
			}
			float scaleSide = 1.5f;
			if (enm == Part.head) {
				length = scaleSide = 6.0f;
			} else if (enm == Part.hand1 || enm == Part.hand2) {
				scaleSide = length = 1.75f;
			} else if (enm == Part.body1) {
				scaleSide += 0.1f;
			} else if (enm == Part.foot1 || enm == Part.foot2) {
				length = 2;
				scaleSide = 2.25f;
			} else if (enm == Part.boob1 || enm == Part.boob2) {
				length = scaleSide = 2.2f;
			} else if (enm == Part.hair1) {
				length = 3.5f;
				scaleSide = 3.0f;
			} else if (enm == Part.hair2) {
				length = 3f;
				scaleSide = 2f;
				if (rot3dnow > 90 || rot3dnow < -90) {
					scaleSide *= -1;
				}
			}
			_part3d[inx].transform.localScale = new Vector3(scaleSide, length, 1);
			_part3d[inx].transform.localRotation = Quaternion.Euler(0f, 0, 57.2957795f * angleResult);
		}

		posShadow = _part3d[(int)Part.body2].position;
		posShadow.y = 0f;
		shadow1.transform.position = posShadow;
		shadow2.transform.position = posShadow;
		control.transform.position = posShadow;
		// The control marker shows only on the figure whose KI equals game.hasCtrl, and never in
		// demo mode.
		control.GetComponent<SpriteRenderer>().enabled = KI == game.hasCtrl && !GameEngineSingleton<PlayerProfile>.Instance.demo;

		// Maps the facing to one of the head sprites at 9 degrees per slot. Example: rot3dnow 0
		// gives angHead 90, slot 10, and heads[30]. The 1..40 clamp keeps 40 − headinx within the
		// array's 0..39.
		float angHead = (rot3dnow + 90) % 360;
		if (angHead < 0) {
			angHead += 360;
		}
		int headinx = (int)angHead / 9;
		if (headinx < 1) {
			headinx = 1;
		}

		if (headinx > 40) {
			headinx = 40;
		}

		// The sprite is only swapped when the slot changes. The cap is shifted slightly sideways
		// along a sine of the facing, and is disabled for capless figures.
		if (headinx != inxHeadLast && heads != null) {
			headSprite.sprite = heads[40 - headinx];
			if (hasCap) {
				capSprite.sprite = caps[40 - headinx];
				float f = ((float)headinx / 40) * Mathf.PI * 2;
				float x2 = Mathf.Sin(f) * 0.025f;
				capSprite.transform.localPosition = new Vector3(x2, capSprite.transform.localPosition.y, capSprite.transform.localPosition.z);
			} else {
				capSprite.enabled = false;
			}

			inxHeadLast = headinx;
		}
	}

	/// <summary>
	/// Runs the active state's logic, checking states in priority order from physics down to
	/// walking and idle, then updates joint angles from physics or by stepping toward targets.
	/// </summary>
	private void Anim() {
		float dir = 1;
		// During physics the figure's height follows body1's simulated height, lifted by 0.3.
		if (dive != 0 || faint != 0) {
			float height = _phys3d[1].localPosition.y;
			pos3d.y = 0.3f + height;
			if (dive == 1) {
				pos3d.x += runDir.x * curSpeed;
				pos3d.z += runDir.y * curSpeed;
				// While the figure is more than 1 from the dive point and less than 1 second has
				// passed, speed is dist/15 clamped to 0.1..0.25. After that diveTo is pinned to
				// the current position, so later ticks only decay.
				float dist = Game.distance(pos3d.x, pos3d.z, diveTo.x, diveTo.z);
				if (dist > 1 && timer < 1) {
					curSpeed = dist / 15;
					curSpeed = Mathf.Clamp(curSpeed, 0.1f, 0.25f);
				} else {
					diveTo = pos3d;
					curSpeed *= 0.95f;
				}
				_phys3d[0].GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 50));
				_phys3d[9].GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 0));
				_phys3d[10].GetComponent<Rigidbody2D>().AddForce(new Vector2(100, 0));
				// Starting from 0.15, decaying by 0.95 a tick falls below 0.05 after 22 ticks;
				// then the dive lands, the timer restarts and sand is kicked up, turned to the
				// facing.
				if (curSpeed < 0.05f) {
					dive = 2;
					timer = 0;
					sandDive.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
					sandDive.transform.rotation = Quaternion.Euler(sandDive.transform.rotation.eulerAngles.x, rot3d + 90, sandDive.transform.rotation.eulerAngles.z);
					sandDive.Play();
				}
			} else if (dive == 2 && timer > 0.2f) {
				// Brings body1 to 0 or below before doStandUp, so its eulerAngles-based value
				// steps back toward the stand-up pose without a full turn.
				while (_ang[(int)Part.body1] > 0) {
					_ang[(int)Part.body1] -= 360;
				}
				doStandUp();
			}

			if (faint == 1) {
				pos3d.x += runDir.x * curSpeed;
				pos3d.z += runDir.y * curSpeed;
				curSpeed *= 0.95f;
				if (team == Game.Team.Team1 || team == Game.Team.Team2) {
					// Random.Range with these float bounds gives a value between 0 and 100.
					_phys3d[(int)Part.leg3].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(100f, 0f), 0));
					_phys3d[(int)Part.leg4].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(100f, 0f), 0));
				} else {
					_phys3d[(int)Part.leg1].GetComponent<Rigidbody2D>().AddTorque(10);
				}
				// The faint ends when the head body drops below -0.5 or after one second,
				// whichever is first.
				if (_phys3d[0].localPosition.y < -0.5f || timer > 1) {
					faint = 2;
					timer = 0;
					sandDive.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
					sandDive.transform.rotation = Quaternion.Euler(sandDive.transform.rotation.eulerAngles.x, rot3d + 90, sandDive.transform.rotation.eulerAngles.z);
					sandDive.Play();
				}
			} else if (faint == 2) {
				if (timer < 0.2f) {
					_phys3d[(int)Part.head].GetComponent<Rigidbody2D>().AddForce(new Vector2(-100, 0));
				} else {
					doStandUp();
				}
			}
		} else if (standup != 0) {
			// Height eases toward -0.2 at 0.1 per tick and snaps once within 0.11; the figure
			// stands after 0.25 s.
			float target = -0.2f;
			if (pos3d.y > 0.11f + target) {
				pos3d.y -= 0.1f;
			} else if (pos3d.y < -0.11f + target) {
				pos3d.y += 0.1f;
			} else {
				pos3d.y = target;
			}

			if (timer > 0.25f) {
				doStand();
			}
		} else if (holdBall != 0) {
			// Sways only the right arm while holding the ball; waitingTimer advances 0.05 per
			// tick.
			waitingTimer += dir / 20.0f;
			rot3dArmR = Mathf.Sin(waitingTimer) * 10.0f;
		} else if (bagger != 0) {
			if (bagger == 2 && timer > 0.5f) {
				doStand();
			}
		} else if (hitJump != 0) {
			if (hitJump == 1 && timer > 0.25f) {
				doHitJump(2);
			} else if (hitJump >= 2) {
				// Jump arc: height is sin(4·timer) times 2.25, or 1.5 for a low jump. Past 0.7π
				// (timer about 0.55 s) the landing pose is set again on every tick, with the timer
				// kept, and at π (about 0.79 s) the jump ends.
				float anim = timer * 4;
				float jump = hitJumpLow ? 1.5f : 2.25f;
				pos3d.y = Mathf.Sin(anim) * jump;
				if (anim > Mathf.PI * 0.7f) {
					doHitJump(4);
				}
				if (anim > Mathf.PI) {
					hitJump = 0;
					doStand();
				}
				// While in the air the figure drifts toward runTo at dist/15, capped at 0.075.
				// Example: dist 0.6 gives 0.04; closer than 0.25 it creeps at 0.012.
				runDir.Set(runTo.x - pos3d.x, runTo.z - pos3d.z);
				float dist = runDir.magnitude;
				curSpeed = dist / 15;
				runDir.Normalize();
				if (dist < 0.25f) {
					curSpeed = 0.012f;
				}
				curSpeed = Mathf.Clamp(curSpeed, 0, 0.075f);
				pos3d.x += runDir.x * curSpeed * dir;
				pos3d.z += runDir.y * curSpeed * dir;
			}
		} else if (hitPrep != 0) {
		} else if (chearJump != 0) {
			// Cheer hop lasts until 6·timer reaches π, about 0.52 s. At the top, 6·timer = π/2,
			// one clap sound plays unless the game is already won, and step 2 stops it repeating.
			float speed = timer * 6;
			float jump = 1.0f;
			pos3d.y = Mathf.Sin(speed) * jump;
			if (chearJump == 1 && speed > Mathf.PI * 0.5f && game.won == Game.Won.nothing) {
				AudioSource.PlayClipAtPoint(game.audioClipChearClap, Vector3.zero, 0.65f);
				chearJump = 2;
			}
			if (speed > Mathf.PI) {
				chearJump = 0;
				doStand();
			}
			curSpeed = 0.02f;
			pos3d.x += runDir.x * curSpeed * dir;
			pos3d.z += runDir.y * curSpeed * dir;
		} else if (block != 0) {
			float speed = timer * 4;
			float jump = 2.0f;
			pos3d.y = Mathf.Sin(speed) * jump;
			if (speed > Mathf.PI) {
				block = 0;
				doStand();
			}
			curSpeed = 0.02f;
			pos3d.x += runDir.x * curSpeed * dir;
			pos3d.z += runDir.y * curSpeed * dir;
		} else if (clap != 0) {
			// Alternates the two clap poses every 0.1 s and 0.12 s; each doClap resets the timer,
			// so clapping continues until another state replaces it.
			if (clap == 1 && timer > 0.1f) {
				doClap(2);
			} else if (clap == 2 && timer > 0.12f) {
				doClap(1);
			}
		} else if (refhand != 0) {
			if (timer > 2) {
				doStand();
			}
		} else if (waitMs != 0) {
			// waitMs is in hundredths of a second; when it expires the next tick falls through to
			// walking and idle.
			if (timer * 100 > waitMs) {
				waitMs = 0;
			}
		} else if (team == Game.Team.Referee) {
		} else {
			// Walking and idle: height eases back to 0, and the figure heads for runTo whenever it
			// is more than 0.1 away.
			float target = 0;
			if (pos3d.y > 0.11f + target) {
				pos3d.y -= 0.1f;
			} else if (pos3d.y < -0.11f + target) {
				pos3d.y += 0.1f;
			} else {
				pos3d.y = target;
			}

			runDir.Set(runTo.x - pos3d.x, runTo.z - pos3d.z);
			float dist = Mathf.Abs(runDir.magnitude);
			runDir.Normalize();
			rot3dspeed = 10;

			if (dist > 0.1f) {
				float tickPerFrame = 15; //frames per 1/4 draw-circle

				// Exponential easing: each tick covers a fifth of the gap to speed, or a tenth of
				// the gap to half speed when dontRun. Example: speed 0.1 from rest gives 0.02,
				// then 0.036.
				if (dontRun) {
					curSpeed = (speed * 0.5f + curSpeed * 9.0f / dir) / (10.0f / dir);
				} else {
					curSpeed = (speed + curSpeed * 4.0f / dir) / (5.0f / dir);
				}
				if (dontMove) {
					curSpeed = 0;
				}
				pos3d.x += runDir.x * curSpeed;
				pos3d.z += runDir.y * curSpeed;
				// If the step would pass the target, the figure lands exactly on runTo.
				if (curSpeed > dist) {
					pos3d = runTo;
				}
				if (dontMove) {
					doStand();
				} else if (runCnt >= tickPerFrame) {
					if (run == 1) {
						doRun2();
					} else {
						doRun1();
					}
				}
				if (run == 2 && hair2 > 15) {
					hair2 -= 7;
				} else if (run != 2 && hair2 < 55) {
					hair2 += 7;
				}
			} else { //circle around
				// Active idle figures call doStand on every tick, which keeps their timer at 0 and
				// the standing pose refreshed. Arm sway is stronger for active figures and doubles
				// in speed during start or service.
				if (active) {
					doStand();
				}
				run = 0;
				curSpeed = 0;
				waitingTimer += dir / 16.0f;
				if (active && (game.start != 0 || game.service != 0)) {
					waitingTimer += dir / 16.0f;
				}
				if (active) {
					rot3dArmR = Mathf.Sin(waitingTimer) * 15.0f;
					rot3dArmL = Mathf.Sin(waitingTimer) * 15.0f;
				} else {
					rot3dArmR = Mathf.Sin(waitingTimer) * 7.0f;
					rot3dArmL = Mathf.Sin(waitingTimer) * 7.0f;
				}
				hair2 = (Mathf.Sin(waitingTimer * 1.5f) * 7.0f) + 50;
			}
			runCnt += dir;
		}

		if (isPhysics()) {
			AnimPhysics();
		} else {
			AnimKinematic();
		}
	}

	/// <summary>
	/// Clears every state counter and the timer but keeps the target angles, so each pose method
	/// that follows overwrites only the joints it cares about.
	/// </summary>
	public void resetStats() {
		run = dive = faint = standup = holdBall = bagger = hitJump = hitPrep = chearJump = block = waitMs = clap = refhand = 0;
		timer = 0f;
		runCnt = 99;
	}

	/// <summary>
	/// With the non-negative values this class assigns, the sum is zero only when each listed
	/// counter is zero; run, holdBall, hitPrep, clap and refhand do not block a run or dive.
	/// </summary>
	public bool canRun() {
		return dive + faint + standup + bagger + hitJump + chearJump + block + waitMs == 0;
	}

	/// <summary>
	/// Only Team1 figures forward their pose calls, and only when multiplayer is on and Photon is
	/// connected; KI tells receivers which figure to update.
	/// </summary>
	private bool isMultiplayer() {
		return GameEngineSingleton<PlayerProfile>.Instance.isMultiplayer && PhotonNetwork.connected && team == Game.Team.Team1;
	}

	/// <summary>
	/// Standing pose; ignored during dive or faint. During start or service an active figure leans
	/// further forward with its arms less lowered.
	/// </summary>
	public void doStand() {
		if (isPhysics()) {
			return;
		}

		resetStats();
		gizmo = "stand";
		bool service = active && game != null && (game.service != 0 || game.start != 0);
		b1 = service ? -20 : -10;
		b1h = 5;
		b1b2 = 5;
		b2l1 = 45;
		l1l3 = -75;
		b2l2 = 45;
		l2l4 = -75;
		b1a1 = service ? -25 : -70;
		a1a3 = 10;
		b1a2 = service ? -25 : -70;
		a2a4 = 10;
		l3f1 = 25;
		l4f2 = 25;
		hair1 = -150;
		hair2 = 45;
		rot3dArmL = -45;
		rot3dArmR = 45;
		rot3dLegL = -20;
		rot3dLegR = 20;
		rot3dspeed = 10;
		_angleStep = 5;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doStand", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// First running stride; doRun2 is its mirror, with the leg and arm targets swapped. dontRun
	/// gives a short, slow stride with no sand, while a full run uses fast 15-degree steps and
	/// kicks up sand at the feet.
	/// </summary>
	public void doRun1() {
		resetStats();
		gizmo = "run1";
		run = 1;
		runCnt = 0;
		rot3dArmL = 30;
		rot3dArmR = 30;
		if (dontRun) {
			b1 = -5;          //body1
			b1h = -10;          //head
			b1b2 = -5;          //body2
			b2l1 = 40;
			l1l3 = -30;           //leg1
			b2l2 = -40;
			l2l4 = -1;            //leg2
			b1a1 = -60;         //arm1
			a1a3 = 10;
			b1a2 = -90;         //arm2
			a2a4 = 60;
			_angleStep = 5;
		} else {
			b1 = -10;          //body1
			b1h = -10;          //head
			b1b2 = -20;          //body2
			b2l1 = 170;
			l1l3 = -130;           //leg1
			b2l2 = -45;
			l2l4 = -1;            //leg2
			b1a1 = -30;         //arm1
			a1a3 = 50;
			b1a2 = -140;        //arm2
			a2a4 = 90;
			_angleStep = 15;

			sandRun.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
			sandRun.Play();
		}
		rot3dLegL = 0;
		rot3dLegR = 0;
		rot3dspeed = 5;
	}

	public void doRun2() {
		resetStats();
		gizmo = "run2";
		run = 2;
		runCnt = 0;
		rot3dArmL = -30;
		rot3dArmR = -30;
		if (dontRun) {
			b1 = -5;          //body1
			b1h = -10;          //head
			b1b2 = -5;          //body2
			b2l2 = 40;
			l2l4 = -30;           //leg2
			b2l1 = -40;
			l1l3 = -1;           //leg1
			b1a1 = -90;         //arm1
			a1a3 = 10;
			b1a2 = -60;         //arm2
			a2a4 = 50;
			_angleStep = 5;
		} else {
			b1 = -10;          //body1
			b1h = -10;          //head
			b1b2 = -20;          //body2
			b2l2 = 170;
			l2l4 = -130;          //leg2
			b2l1 = -45;
			l1l3 = -1;           //leg1
			b1a1 = -140;        //arm1
			a1a3 = 90;
			b1a2 = -30;         //arm2
			a2a4 = 50;
			_angleStep = 15;

			sandRun.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
			sandRun.Play();
		}
		rot3dLegL = 0;
		rot3dLegR = 0;
		rot3dspeed = 5;
	}

	/// <summary>
	/// Releasing only clears the flag, leaving the pose as it is until the next state is set;
	/// holding sets the arms forward.
	/// </summary>
	public void doHoldBall(bool hold) {
		if (!hold) {
			holdBall = 0;
			if (isMultiplayer() && team == Game.Team.Team1) {
				game.photonView.RPC("doHoldBall", PhotonTargets.Others, KI, hold);
			}
			return;
		}

		resetStats();
		gizmo = "holdBall";
		holdBall = 1;
		b1 = -10;
		b1h = 5;
		b1b2 = 5;
		b2l1 = 45;
		l1l3 = -75;
		b2l2 = 45;
		l2l4 = -75;
		b1a1 = 20;
		a1a3 = 1;
		b1a2 = -20;
		a2a4 = 10;
		l3f1 = 25;
		l4f2 = 25;
		hair1 = -120;
		rot3dArmL = 0;
		rot3dArmR = 0;
		rot3dLegL = -20;
		rot3dLegR = 20;
		rot3dspeed = 5;
		_angleStep = 5;

		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doHoldBall", PhotonTargets.Others, KI, hold);
		}
	}

	/// <summary>
	/// Adjusts the torso and serving arm without calling resetStats, so the current state counter
	/// and timer stay as they are.
	/// </summary>
	public void doServiceHandDown() {
		b1 = -45;
		b2l2 = 90;
		l2l4 = -10;
		l4f2 = -5;
		b1a1 = 0;
		a1a3 = 1;
		b1a2 = -90;
		a2a4 = 5;

		_angleStep = 5;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doServiceHandDown", PhotonTargets.Others, KI);
		}
	}

	public void doServiceHandUp() {
		b1 = 10;
		b2l2 = 45;
		l2l4 = -75;
		b1a1 = -45;
		a1a3 = 1;
		b1a2 = 45;
		a2a4 = 1;

		_angleStep = 10;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doServiceHandUp", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// Ignored while already bagging or during physics. The pose is held, with no timed exit, until
	/// doBaggerUp, which stands the figure 0.5 s later.
	/// </summary>
	public void doBaggerDown() {
		if (bagger != 0) {
			return;
		}

		if (isPhysics()) {
			return;
		}

		resetStats();
		gizmo = "baggerDown";
		bagger = 1;
		b1 = -20;
		b2l1 = -15;
		l1l3 = 1;
		b2l2 = 80;
		l2l4 = -45;
		b1a1 = -45;
		a1a3 = 1;
		b1a2 = -45;
		a2a4 = 5;

		_angleStep = 5;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doBaggerDown", PhotonTargets.Others, KI);
		}
	}

	public void doBaggerUp() {
		if (isPhysics()) {
			return;
		}

		resetStats();
		gizmo = "baggerUp";
		bagger = 2;
		b1 = 10;
		b2l1 = 25;
		l1l3 = -45;
		b2l2 = 25;
		l2l4 = -45;
		b1a1 = 45;
		a1a3 = 1;
		b1a2 = 45;
		a2a4 = 1;

		_angleStep = 20;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doBaggerUp", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// faster skips the crouch of step 1 and jumps straight into step 2.
	/// </summary>
	public void doHitJumpStart(bool faster) {
		hitJumpLow = false;
		doHitJump(faster ? 2 : 1);
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doHitJumpStart", PhotonTargets.Others, KI);
		}
	}

	public void doHitJumpLow() {
		hitJumpLow = true;
		doHitJump(2);
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doHitJumpLow", PhotonTargets.Others, KI);
		}
	}

	public void doHitJumpHit() {
		doHitJump(3);
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doHitJumpHit", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// Steps: 1 crouch, 2 jump with sand, 3 hitting pose, 4 landing. Steps 3 and 4 restore the
	/// timer cleared by resetStats, so the jump arc in Anim continues instead of restarting.
	/// </summary>
	private void doHitJump(int step) {
		float t = timer;
		resetStats();
		gizmo = "hitJump " + step;
		hitJump = step;
		if (step == 1) {
			b1 = -50;          //body1
			b2l1 = 75;
			l1l3 = -45;           //leg1
			b2l2 = 75;
			l2l4 = -45;           //leg2
			b1a1 = -180;        //arm1
			a1a3 = 1;
			b1a2 = -160;      //arm2
			a2a4 = 1;
			_angleStep = 10;
		} else if (step == 2) {
			b1 = 10;          //body1
			b2l1 = -45;
			l1l3 = -30;           //leg1
			b2l2 = -45;
			l2l4 = -30;           //leg2
			b1a1 = -10;         //arm1
			a1a3 = 1;
			b1a2 = 130;        //arm2
			a2a4 = 1;
			rot3dLegL = -10;
			rot3dLegR = 10;
			_angleStep = 12;
			sandRun.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
			sandRun.Play();
		} else if (step == 3) {
			timer = t;
			b1 = -10;          //body1
			b2l1 = 70;
			l1l3 = -1;           //leg1
			b2l2 = 90;
			l2l4 = -1;           //leg2
			b1a1 = -10;         //arm1
			a1a3 = 1;
			b1a2 = -10;        //arm2
			a2a4 = 1;
			l3f1 = -45;
			l4f2 = -45;
			_angleStep = 20;
		} else if (step == 4) {
			timer = t;
			b1 = 0;          //body1
			b2l1 = 30;
			l1l3 = -30;           //leg1
			b2l2 = -30;
			l2l4 = -1;           //leg2

			_angleStep = 5;
		}
	}

	/// <summary>
	/// Sets a pose with no timed exit and no RPC; Anim does nothing in this state, so it lasts
	/// until another pose method is called.
	/// </summary>
	public void doHitPrep() {
		if (hitPrep != 0) {
			return;
		}

		resetStats();
		gizmo = "hitPrep";
		hitPrep = 1;
		b1 = 0;
		b2l1 = 45;
		l1l3 = -75;
		b2l2 = 45;
		l2l4 = -75;
		b1a1 = -160;
		a1a3 = 1;
		b1a2 = -140;
		a2a4 = 1;

		_angleStep = 10;
	}

	/// <summary>
	/// Cheer hop that also moves along runDir at 0.02 per tick; ignored while already cheering or
	/// during physics.
	/// </summary>
	public void doChearJump() {
		if (chearJump != 0 || isPhysics()) {
			return;
		}

		resetStats();
		gizmo = "doChearJump";
		chearJump = 1;
		b1 = 10;          //body1
		b2l1 = -35;
		l1l3 = 0;           //leg1
		b2l2 = 25;
		l2l4 = -10;           //leg2
		b1a1 = 25;         //arm1
		a1a3 = 1;
		b1a2 = 25;        //arm2
		a2a4 = 1;
		l3f1 = -45;
		l4f2 = -45;

		rot3dArmL = -20;
		rot3dArmR = 20;
		rot3dLegL = -10;
		rot3dLegR = 10;
		_angleStep = 12;
		sandRun.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
		sandRun.Play();
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doChearJump", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// Block jump: height 2, ends after about 0.79 s; a second call during a block is ignored.
	/// </summary>
	public void doBlock() {
		if (block != 0) {
			return;
		}

		resetStats();
		gizmo = "doBlock";
		block = 1;
		b1 = 10;          //body1
		b2l1 = -25;
		l1l3 = 0;           //leg1
		b2l2 = 25;
		l2l4 = -10;           //leg2
		b1a1 = 75;         //arm1
		a1a3 = 1;
		b1a2 = 75;        //arm2
		a2a4 = 1;
		l3f1 = -45;
		l4f2 = -45;

		rot3dArmL = -10;
		rot3dArmR = 10;
		rot3dLegL = -10;
		rot3dLegR = 10;
		_angleStep = 12;
		sandRun.transform.position = new Vector3(pos3d.x, 0f, pos3d.z);
		sandRun.Play();
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doBlock", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// doStand supplies the full standing pose; the lines after it override the torso and arms and
	/// start the wait.
	/// </summary>
	public void doWait(float wait) {
		doStand();
		resetStats();
		gizmo = "doWait";
		b1 = 0;          //body1

		b1a1 = 1;         //arm1
		a1a3 = 1;
		b1a2 = 1;        //arm2
		a2a4 = 1;

		rot3dArmL = -30;
		rot3dArmR = 30;
		// Example: wait 1.5 gives waitMs 150, checked against timer·100 in Anim.
		waitMs = (int)(wait * 100.0f);
	}

	public void doClap() {
		doClap(1);
	}

	/// <summary>
	/// Random jitter of -10..9 degrees per joint (integer Range excludes the maximum) and a turn
	/// speed of 10..17, so spectators do not clap in sync.
	/// </summary>
	private void doClap(int step) {
		resetStats();
		clap = step;
		b1a1 = -50 + UnityEngine.Random.Range(-10, 10);
		a1a3 = 60 + UnityEngine.Random.Range(-10, 10);
		b1a2 = -60 + UnityEngine.Random.Range(-10, 10);
		a2a4 = 80 + UnityEngine.Random.Range(-10, 10);

		if (clap == 1) {
			rot3dArmL = 15;
			rot3dArmR = -15;
		} else {
			rot3dArmL = -5 - UnityEngine.Random.Range(0, 5);
			rot3dArmR = 5 + UnityEngine.Random.Range(0, 5);
		}
		rot3dspeed = 10 + UnityEngine.Random.Range(0, 8);
	}

	/// <summary>
	/// The team parameter hides the field: signalling Team1 raises arm2 and anything else raises
	/// arm1. The pose lasts 2 seconds.
	/// </summary>
	public void doRefhand(Game.Team team) {
		if (isPhysics()) {
			return;
		}

		resetStats();
		refhand = 1;
		if (team == Game.Team.Team1) {
			b1a2 = 10;
		} else {
			b1a1 = 10;
		}

		rot3dArmL = -80;
		rot3dArmR = 80;
		_angleStep = 5;
		rot3dspeed = 10 + UnityEngine.Random.Range(0, 8);
	}

	/// <summary>
	/// Refused during physics, while a blocking state is active, or when runTo is within 0.11.
	/// Otherwise the figure switches to physics and pushes its bodies toward the target.
	/// </summary>
	public void doDive() {
		if (isPhysics() || !canRun() || Game.distance(pos3d.x, pos3d.z, runTo.x, runTo.z) <= 0.11f) {
			return;
		}
		resetStats();
		gizmo = "dive";
		setPhysics(true);
		dive = 1;
		diveTo = runTo;
		runDir.Set(runTo.x - pos3d.x, runTo.z - pos3d.z);
		float dist = runDir.magnitude;
		runDir.Normalize();
		SetRot3d(runTo);
		// Force scale grows with distance: dist 3 gives 0.46, while dist 1 gives 0.02 and is
		// raised to 0.2; anything past about 4 is capped at 0.68.
		float f = Mathf.Clamp(-0.2f + dist * 0.22f, 0.2f, 0.68f);
		curSpeed = 0.15f;
		_phys3d[0].GetComponent<Rigidbody2D>().AddForce(new Vector2(100f * f, 0));
		_phys3d[1].GetComponent<Rigidbody2D>().AddForce(new Vector2(500f * f, 3000f * f));
		_phys3d[9].GetComponent<Rigidbody2D>().AddForce(new Vector2(1000f * f, 500f * f));
		_phys3d[10].GetComponent<Rigidbody2D>().AddForce(new Vector2(1000f * f, 500f * f));
		_phys3d[5].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-400f, 400), 0));
		_phys3d[6].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-400f, 400), 0));
		rot3dspeed = 45;

		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doDive", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// Knocks the figure over in the direction the ball is travelling. It clears onlyMoveHead so
	/// frozen spectator legs move again.
	/// </summary>
	public void doFaint() {
		onlyMoveHead = false;
		if (!isGirl) {
			AudioSource.PlayClipAtPoint(game.audioClipPain, Vector3.zero, 1.0f);
		} else {
			AudioSource.PlayClipAtPoint(game.audioClipPaingirl, Vector3.zero, 1.0f);
		}
		resetStats();
		gizmo = "faint";
		setPhysics(true);
		faint = 1;
		// Slide target is ten ball-velocity steps ahead; spectators are kept at z ≥ 1.1·halfZ so
		// they do not slide toward the court.
		runTo = new Vector3(ball.x + ball.accX * 10.0f, 0f, ball.z + ball.accZ * 10.0f);
		if (team == Game.Team.Spectator && runTo.z < Game.halfZ * 1.1f) {
			runTo.z = Game.halfZ * 1.1f;
		}
		runDir.Set(runTo.x - pos3d.x, runTo.z - pos3d.z);
		runDir.Normalize();
		// Faces the point ten steps behind the ball, i.e. toward where the ball came from.
		Vector3 lookAt = new Vector3(ball.x - ball.accX * 10f, 0f, ball.z - ball.accZ * 10f);
		SetRot3d(lookAt);
		curSpeed = 0.15f;
		if (team == Game.Team.Team1 || team == Game.Team.Team2) {
			_phys3d[0].GetComponent<Rigidbody2D>().AddForce(new Vector2(-1000, 1500));
			_phys3d[1].GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 3000));
		} else {
			_phys3d[0].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-1600f, -1400f), 0));
			_phys3d[3].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(1300f, 1700f), 2500));
			_phys3d[5].GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(1300f, 1700f), 2000));
		}
		rot3dspeed = 45;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doFaint", PhotonTargets.Others, KI);
		}
	}

	/// <summary>
	/// Leaves physics (the bodies snap back to rest) and starts the 0.25 s stand-up pose, after
	/// which Anim calls doStand.
	/// </summary>
	public void doStandUp() {
		resetStats();
		setPhysics(false);
		gizmo = "standup";
		standup = 1;
		// Example: a physics value of 350 becomes -10, so stepping to the -90 target at 9 degrees
		// per tick takes 9 ticks instead of a near full turn.
		while (_ang[(int)Part.body1] > 180) {
			_ang[(int)Part.body1] -= 360;
		}
		b1 = -90;
		b1h = 45;
		b1b2 = 30;
		b1a1 = -10;
		a1a3 = 1;
		b1a2 = -20;
		a2a4 = 1;
		b2l1 = 110;
		l1l3 = -90;
		b2l2 = 150;
		l2l4 = -45;
		rot3dArmL = -10;
		rot3dArmR = 10;
		rot3dspeed = 10;

		_angleStep = 9;
		if (isMultiplayer() && team == Game.Team.Team1) {
			game.photonView.RPC("doStandUp", PhotonTargets.Others, KI);
		}
	}
}
