/*
 * Drives the in-match heads-up display. Start labels both teams and caches the set-score fields.
 * Update then copies the scores from Game each frame and moves the score and pause panels down
 * below any ad banner. Other code calls the Show methods to play set-point, match-point and
 * set-result animations, or to open the pause menu as a stats screen. Tutorial hints go through
 * ShowTutor, which records each hint as shown, slows time when asked, pushes a dialog through
 * MenuManager and pauses Game; the dialog's OK button calls OnOK, which brings time back up over
 * one real second and unpauses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Hud : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        game = GameObject.Find("Game").GetComponent<Game>();
        menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();

        string nameTeam1 = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.nameShort;
        string nameTeam2 = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.nameShort;
        // Spaces become line breaks first and only then do underscores become spaces, so an
        // underscore keeps words on one line: "Big_Blue Team" becomes "Big Blue", a break, then
        // "Team".
        nameTeam1 = nameTeam1.Replace(' ', '\n');
        nameTeam1 = nameTeam1.Replace('_', ' ');
        nameTeam2 = nameTeam2.Replace(' ', '\n');
        nameTeam2 = nameTeam2.Replace('_', ' ');

        Text teamName1 = GameObject.Find("Name (1)").GetComponent<Text>();
        Text teamName2 = GameObject.Find("Name (2)").GetComponent<Text>();

        teamName1.text = nameTeam1;
        teamName2.text = nameTeam2;

        // Sized [3,4] so that teams 1..2 and sets 1..3 can be used directly as indices, leaving
        // row 0 and column 0 null; each field is found by a name such as "Set2 (1)" for set 2 of
        // team 1.
        score = new Text[3,4];
        for (int team = 1; team <= 2; team++)
        {
            for (int set = 1; set <= 3; set++)
            {
                score[team, set] = GameObject.Find("Set" + set + " (" + team + ")").GetComponent<Text>();
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        for (int team = 1; team <= 2; team++)
        {
            for (int set = 1; set <= 3; set++)
            {
                // Sets beyond game.set have not been reached yet and show blank.
                score[team, set].text = set <= game.set ? game.stat_score[team, set].ToString() : string.Empty;
            }
        }

        Rect adRect;
        float adHeight = 0;
        if(GameEngineSingleton<GameEngineAds>.Instance.GetCurrentBannerDimensions(out adRect))
        {
            // Converts the banner height from screen pixels to canvas units: with a canvas 1080
            // units high on a 2160-pixel screen, a 100-pixel banner gives 50.
            adHeight = canvas.GetComponent<RectTransform>().rect.height / (float)Screen.height * adRect.height;
        }
        if (adHeight > 0)
        {
            hudScore.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -adHeight);
            hudPause.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -adHeight);
        }
    }

    public void ShowSetPoint(Game.Team team)
    {
        setPoint.GetComponent<Animation>().Play();
    }

    public void ShowMatchPoint(Game.Team team)
    {
        matchPoint.GetComponent<Animation>().Play();
    }

    public void ShowYouWonTheSet()
    {
        youWon.GetComponent<Animation>().Play();
    }

    public void ShowYouLostTheSet()
    {
        youLost.GetComponent<Animation>().Play();
    }

    public void OnPauseClicked()
    {
        // Ignores the click while the game is paused under some other menu, such as a tutorial
        // dialog, so the pause menu cannot replace it.
        if (menuManager.CurrentMenu != null && menuManager.CurrentMenu != menuPause && Game.IsPause())
        {
            return;
        }

        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        // Clears both buttons so the tap that pressed pause is not also read as a game button
        // press.
        Joypad.ButtonResetPushEnd(0);

        // Toggles the menu, so a second click closes the pause menu.
        if (menuManager.CurrentMenu == menuPause)
        {
            menuManager.ShowMenu(null, false);
        }
        else
        {
            menuManager.ShowMenu(menuPause, false);
        }
    }


    public void ShowStats()
    {
        if (menuManager.CurrentMenu != menuPause)
        {
            menuManager.ShowMenu(menuPause, false);
        }
    }

    /// <summary>
    /// Sets dontPause before the menu opens, because MenuPause.OnMenuOpen reads it to decide
    /// whether to pause; the cast requires menuPause to be a MenuPause.
    /// </summary>
    public void ShowStatsAfterGame()
    {
        ((MenuPause)menuPause).HideResumeButtonAndDontPause();

        if (menuManager.CurrentMenu != menuPause)
        {
            menuManager.ShowMenu(menuPause, false);
        }
    }

    public enum TutorInfo
    {
        welcome,
        service1,
        service2,
        block1,
        block2,
        turn1,
        turn2,
        turn3,
        end
    }

    public void ShowTutor(TutorInfo info)
    {
        // Created on first use and indexed by the enum value; an entry marks a hint already shown,
        // so repeat calls for the same hint do nothing.
        if (shownInfo == null)
        {
            shownInfo = new bool[8];
        }
        if (shownInfo[(int)info])
        {
            return;
        }

        switch (info)
        {
            case TutorInfo.welcome:
                ShowTutorDialog("WELCOME", "Hi there. I am your trainer and I will\nteach you the gameplay basics.", false);
                break;
            case TutorInfo.service1:
                ShowTutorDialog("SERVICE", "Use the joystick to move up or down.\nWhen ready, press the button to throw the ball up.", false);
                break;
            case TutorInfo.service2:
                ShowTutorDialog("SERVICE", "Press the button to start jumping.\nUse the joystick to define the shot-direction.", true);

                break;
            case TutorInfo.block1:
                ShowTutorDialog("DEFENSE", "You can either stay back to receive the ball or\nyou can move up to the net and try to block the shot.", true);

                break;
            case TutorInfo.block2:
                ShowTutorDialog("DEFENSE", "Press the button to jump and block the shot\nwhen the opponent starts jumping for the shot.", true);
                break;
            case TutorInfo.turn1:
                ShowTutorDialog("DEFENSE", "When the ball is close to the receiving player\npress the button to control the ball.", true);

                break;
            case TutorInfo.turn2:
                ShowTutorDialog("OFFENSE", "The second turn is controlled by the computer.\nMove your player to a good spot for the final shot.", true);

                break;
            case TutorInfo.turn3:
                ShowTutorDialog("OFFENSE", "Move your player to the hit spot of the ball\nand press the button to jump and hit the ball.", true);
                break;
        }

        shownInfo[(int)info] = true;
    }

    private void ShowTutorDialog(string title, string info, bool pause)
    {
        // Title and text are kept in fields because the coroutine builds the dialog later; _pause
        // is read again when the dialog closes.
        _title = title;
        _info = info;
        _pause = pause;
        StartCoroutine(TutorDialogDelayed(pause));
    }

    IEnumerator TutorDialogDelayed(bool pause)
    {
        if (pause)
        {
            // Slows the game to a tenth of its speed and waits one real second;
            // realtimeSinceStartup ignores timeScale, so the wait lasts one second despite the
            // slowdown.
            Time.timeScale = 0.1f;
            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + 1.0f)
            {
                yield return null;
            }
        }

        DialogTutor dialog = (DialogTutor)Instantiate(prefabTutorDialog.gameObject).GetComponent<DialogTutor>();
        dialog.labelButtonLeft.text = "OK";
        dialog.buttonImageLeft.color = new Color32(172, 248, 255, 255);
        dialog.labelHeader.text = _title;
        dialog.labelTitle.text = _info;
        // OK routes to OnOK, which starts the coroutine that ends the pause.
        dialog.onLeftButton = OnOK;
        menuManager.PushMenu(dialog);
        Game.SetPause(true);
    }

    public void OnOK()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();
        StartCoroutine(TutorDialogEndDelayed());
    }

    IEnumerator TutorDialogEndDelayed()
    {
        float start = Time.realtimeSinceStartup;
        // Only hints shown with pause slowed time, so only they ramp it back up; in both cases
        // Game is unpaused afterwards.
        if (_pause)
        {
            while (Time.realtimeSinceStartup < start + 1.0f)
            {
                // Adds 0.01 per frame for one real second, so the total depends on frame rate:
                // about 0.6 at 60 frames per second.
                Time.timeScale += 0.01f;
                yield return null;
            }
        }
        Game.SetPause(false);
    }

    public Canvas canvas;
    /// <summary>
    /// Must be a MenuPause, since ShowStatsAfterGame casts it.
    /// </summary>
    public Menu menuPause;
    public Transform setPoint;
    public Transform matchPoint;
    public Transform youWon;
    public Transform youLost;
    public DialogTutor prefabTutorDialog;
    public Transform hudScore;
    public Transform hudPause;

    private MenuManager menuManager;
    private Game game;
    private Text[,] score;
    private bool[] shownInfo;
    private bool _pause = false;
    private string _title = string.Empty;
    private string _info = string.Empty;
}
