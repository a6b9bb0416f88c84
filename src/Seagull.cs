/*
 * Animates a seagull that flies along x, flaps and bobs, with a shadow kept on the ground below
 * it. It travels from x 20 toward -20 and then wraps back with a new random depth, a small
 * sideways drift and calm restored. doPanic starts a panic that makes it climb steadily, fly and
 * flap faster, and cry louder and more often until it wraps.
 */
using UnityEngine;

public class Seagull : MonoBehaviour {
    public AudioClip audioClipSeagull;

    private float playSoundAgain;


    private float ang;
    private float posx;
    private float posy;
    private float posz;
    private float addz;
    private Transform wingL;
    private Transform wingR;
    private Transform shadow;
    /// <summary>
    /// 0 when calm; doPanic sets it to 0.1, and Update then raises it by 2 per second and adds it
    /// to the bird's height.
    /// </summary>
    private float panic;


    // Use this for initialization
    void Start ()
    {
        wingL = transform.FindChild("SeagullWingL");
        wingR = transform.FindChild("SeagullWingR");
        shadow = transform.FindChild("ShadowX");
        addz = 0;
        posx = 10;
        posy = transform.position.y;
        panic = 0;
        playSoundAgain = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        float tslf = Game.deltaTime;
        playSoundAgain += tslf;
        ang += tslf * 8;
        float wingMove = Mathf.Sin(ang) * 0.6f;

        if (panic > 0.01f)
        {
            ang += tslf * 30;
        }
        else
        {
            // Speeds up the flap through the half of the cycle where the cosine is negative, so
            // the stroke is uneven.
            if (Mathf.Cos(ang) < 0)
            {
                ang += tslf * 20;
            }
        }

        posx -= tslf * 1.2f;
        // Gives extra movement toward -x only while the wings are on the negative half of the
        // beat.
        posx += (wingMove < 0 ? wingMove * 0.025f * Game.deltaTimeFactor : 0);
        posz += addz;

        if (panic > 0.01f)
        {
            panic += tslf * 2;
            posx -= tslf * 4;
            wingMove = Mathf.Sin(ang) * 1.0f;

            // Cries only near the middle of the path, where |x| < 10: every 1.2 s at volume 0.5
            // when panicking, every 8 s at volume 0.1 otherwise.
            if (playSoundAgain > 1.2f && Mathf.Abs(posx) < 10)
            {
                AudioSource.PlayClipAtPoint(audioClipSeagull, Vector3.zero, 0.5f);
                playSoundAgain = 0f;
            }
        }
        else
        {
            if (playSoundAgain > 8 && Mathf.Abs(posx) < 10)
            {
                AudioSource.PlayClipAtPoint(audioClipSeagull, Vector3.zero, 0.1f);
                playSoundAgain = 0f;
            }
        }

		wingL.rotation = Quaternion.Euler(20 - wingMove * 50, 0, 0);
        wingR.rotation = Quaternion.Euler(20 + wingMove * 50, 0, 0);

        transform.position = new Vector3(posx + Mathf.Sin(posx * 0.5f) * 0.05f + 0.1f, (posy - Mathf.Sin(ang) * 0.05f) + panic, posz);
        shadow.position = new Vector3(transform.position.x, 0.15f, transform.position.z);
        if (posx < -20)
        {
            posx = 20;
            posz = Random.Range(-1.0f, 1.0f);
            addz = Random.Range(-0.005f, 0.005f);
            panic = 0;
        }
    }

    public void doPanic()
    {
        // Calls made while the bird is already panicking do not restart the climb.
        if (panic > 0.1f)
        {
            return;
        }
        panic = 0.1f;
    }

}
