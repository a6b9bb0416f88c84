using UnityEngine;

public class Palm : MonoBehaviour
{
	public int startAngle;
	
	// Use this for initialization
	void Start ()
	{
        org = transform.localRotation.eulerAngles;
        // Degrees to radians, so each palm sways out of phase with the others.
        start = startAngle * 0.0174532925f;
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Advances with Game.deltaTime so the sway follows the game clock rather than Unity time.
        ang += Game.deltaTime * 2.25f;

        // Sways up to 2.5 degrees on the z axis around the start rotation.
        transform.localRotation = Quaternion.Euler(org.x, org.y, org.z + Mathf.Sin(start + ang) * 2.5f);
	}


    private Vector3 org;
    private float start;

    private float ang;
}
