/*
 * Makes the logo drift around a point 250 canvas units from the left and 200 below the top, using
 * sine and cosine at different rates while rocking up to 20 degrees; the parent must have a
 * Canvas.
 */
using UnityEngine;

public class MenuLogo : MonoBehaviour
{
	// Use this for initialization
	void Start () {
        scaleFactor = transform.parent.GetComponent<Canvas>().scaleFactor;
        orgPos = new Vector3(250 * scaleFactor, Screen.height - 200 * scaleFactor, 0);
	}

    void Update()
    {
        transform.position = new Vector3(orgPos.x + Mathf.Sin(Time.timeSinceLevelLoad * 3) * 50 * scaleFactor, orgPos.y + Mathf.Cos(Time.timeSinceLevelLoad * 4) * 40 * scaleFactor, orgPos.z);
        transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(Time.timeSinceLevelLoad * 2.5f) * 20);
    }

    private Vector3 orgPos;
    private float scaleFactor;
}
