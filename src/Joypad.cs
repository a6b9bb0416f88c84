/*
 * Turns touches into a virtual joystick and two buttons held in static fields, which other code
 * reads through ButtonPush, ButtonPushStart and ButtonPushEnd. A button is 0 when idle, 1 on the
 * frame a touch begins, counts up while held and turns negative on release. Update advances these
 * counters before it reads new touches. The stick vector joy is the touch offset from the joystick
 * background, scaled to a length of at most 1, and the knob image follows it.
 */
using UnityEngine;

public class Joypad : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        Reset();
    }

    public static void Reset()
    {
        // Returns both buttons to idle and centres the stick.
        button1 = button2 = 0;
        joy.Set(0, 0);
    }

	// Update is called once per frame
	void Update ()
    {
        PlayerProfile playerProfile = GameEngineSingleton<PlayerProfile>.Instance;

        // A released button steps through -2, -3, -4 and then 0 on the following frames, so
        // ButtonPushEnd stays true for a few frames after release.
        if (button1 <= -1)
        {
            ButtonReset(1);
        }
        if (button2 <= -1)
        {
            ButtonReset(2);
        }

        // The on-screen controls are hidden in demo mode.
        joyBack.SetActive(!playerProfile.demo);
        button1go.SetActive(!playerProfile.demo);
        button2go.SetActive(!playerProfile.demo);

        // A held button counts frames, so a value of exactly 1 marks only the first frame of a
        // press.
        if (button1 >= 1)
        {
            button1++;
        }
        if (button2 >= 1)
        {
            button2++;
        }

        bool joyCaptured = false;
        foreach (Touch touch in Input.touches)
        {
            Vector2 pos = touch.position;
            TouchPhase phase = touch.phase;

            RectTransform button1RectTransform = button1go.GetComponent<RectTransform>();
            float w = Screen.width * 0.4f;
            // h is the top of button 1 in screen pixels: its centre y plus half its height scaled
            // by the canvas.
            float h = ((button1RectTransform).position.y + button1RectTransform.rect.height * 0.5f * canvas.scaleFactor);
            // Button 1 owns the right 40% of the screen from the bottom up to h; button 2 owns the
            // same strip from h to 2h.
            if (new Rect(Screen.width - w, 0, w, h).Contains(pos) && !joyCaptured)
            {
                if (phase == TouchPhase.Began)
                {
                    button1 = 1;
                }
                else if (phase == TouchPhase.Ended)
                {
                    button1 = -1;
                }
            }
            else if (new Rect(Screen.width - w, h, w, h).Contains(pos) && !joyCaptured)
            {
                if (phase == TouchPhase.Began)
                {
                    button2 = 1;
                }
                else if (phase == TouchPhase.Ended)
                {
                    button2 = -1;
                }
            }
            else if (new Rect(0, 0, Screen.width * 0.6f, Screen.height * 0.6f).Contains(pos) || joyCaptured)
            {
                // Touches in the lower-left 60% by 60% of the screen drive the stick; maxSize is
                // the background's radius in pixels.
                RectTransform joyBackRectTransform = joyBack.GetComponent<RectTransform>();
                float maxSize = (joyBackRectTransform.rect.width * 0.5f) * canvas.scaleFactor;

                if (phase == TouchPhase.Ended)
                {
                    joy.Set(0, 0);
                }
                else
                {
                    Vector3 center = joyBackRectTransform.TransformPoint(0, 0, 0);

                    joy = pos - new Vector2(center.x, center.y);
                    float len = joy.magnitude;
                    // Offsets under 10 canvas units are a dead zone. Inside the radius the vector
                    // scales linearly, and beyond it the vector is normalised. With maxSize 100,
                    // an offset of (30, 40) gives (0.3, 0.4), and (120, 160) gives (0.6, 0.8).
                    if (len < 10 * canvas.scaleFactor)
                    {
                        joy.Set(0, 0);
                    }
                    else if (len < maxSize)
                    {
                        joy.Set(joy.x / maxSize, joy.y / maxSize);
                    }
                    else
                    {
                        joy.Set(joy.x / len, joy.y / len);
                    }
                }

                // Draws the knob at 90% of the stick's reach, converted back to canvas units.
                RectTransform joyFrontRectTransform = joyFront.GetComponent<RectTransform>();
                (joyFrontRectTransform).localPosition = new Vector3(joy.x * maxSize * 0.9f / canvas.scaleFactor, joy.y * maxSize * 0.9f / canvas.scaleFactor, 0);
            }
        }
    }


    /// <summary>
    /// Button 0 means both buttons. Values from -3 upward drop by one, and anything below -3
    /// returns to idle.
    /// </summary>
    public static void ButtonReset(int button)
    {
        if (button == 1 || button == 0)
        {
            button1 = button1 >= -3 ? button1 - 1 : 0;
        }
        if (button == 2 || button == 0)
        {
            button2 = button2 >= -3 ? button2 - 1 : 0;
        }
    }
    public static void ButtonResetPushEnd(int button)
    {
        if (button == 1 || button == 0)
        {
            button1 = 0;
        }
        if (button == 2 || button == 0)
        {
            button2 = 0;
        }
    }

    public static bool ButtonPush(int button)
    {
        // Any button number other than 1 or 2 asks about either button.
        return button == 1 ? button1 >= 1 : (button == 2 ? button2 >= 1 : (button1 >= 1 || button2 >= 1));
    }
    public static bool ButtonPushStart(int button)
    {
        return button == 1 ? button1 == 1 : (button == 2 ? button2 == 1 : (button1 == 1 || button2 == 1));
    }
    public static bool ButtonPushEnd(int button)
    {
        return  button == 1 ? button1 <= -1 : (button == 2 ? button2 <= -1 : (button1 <= -1 || button2 <= -1));
    }

    /// <summary>
    /// The values a button takes on the first frame of a press and on release.
    /// </summary>
    public const int PUSH_START = 1;
    public const int PUSH_END = -1;


    public static int button1;
    public static int button2;
    public static Vector2 joy;

    public Canvas canvas;
    public GameObject joyBack;
    public GameObject joyFront;
    public GameObject button1go;
    public GameObject button2go;
}
