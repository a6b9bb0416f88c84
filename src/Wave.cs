/*
 * Animates an object as a sea wave: a phase advanced each frame drives sine offsets of position
 * and scale around the values captured in Start, and a clip plays once per backward swing.
 */
using UnityEngine;

public class Wave : MonoBehaviour {
	Vector3 org;
	Vector3 orgSca;
	float start;
	float ang = 0;

	public int startAngle = 0;

	Game game;
	
	// Use this for initialization
	void Start () {
		org = transform.position;
		orgSca = transform.localScale;
		// Degrees to radians, so startAngle shifts this wave's phase; 90 gives about 1.571.
		start = startAngle * 0.0174532924f;
		game = GameObject.Find("Game").GetComponent<Game>();
		playSoundAgain = true;
	}

	public AudioClip audioClipSeaWave;
	bool playSoundAgain;
	
	// Update is called once per frame
	void Update () {
		ang += Game.deltaTime * 0.7f;
		float sideMove = Mathf.Sin(start + ang * 0.8f) * 0.4f;
		float frontMove = Mathf.Sin(start + ang) * 0.1f;
		float sca = Mathf.Sin((start*2) + ang * 0.6f) * 0.3f;
		float pul = Mathf.Sin(start + ang - 4.14f) * 0.5f + 0.5f;

		// acceleration when plane rear
		if(frontMove<0) {
			// Phase then grows by 1.9 times deltaTime instead of 0.7, so the wave retreats faster
			// than it advances.
			ang += Game.deltaTime * 1.2f;
		}

		// play sound
		if(audioClipSeaWave != null) if(frontMove<0) 
		if(playSoundAgain) {
			AudioSource.PlayClipAtPoint(audioClipSeaWave, Vector3.zero, 0.5f);
			playSoundAgain = false;
		}
		// take sound again
		if(frontMove>0.01f) {
			playSoundAgain = true;
		}

		transform.position = new Vector3(org.x+sideMove, transform.position.y, org.z+frontMove);
		transform.localScale = new Vector3(orgSca.x+ sca, orgSca.y+pul, transform.localScale.z);
	}
}
