using UnityEngine;

public class Ball : MonoBehaviour
{
	// Position on the court plane and movement per physics tick.
	public float x;
	public float z;
	public float accX;
	public float accZ;
}
