/*
 * Runs the pause menu, which doubles as the stats screen. Start labels both teams and caches the
 * two stats columns. Each time the menu opens it refills them from Game and pauses, unless
 * HideResumeButtonAndDontPause was called first. Closing the menu or leaving for the main menu
 * unpauses.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPause : Menu
{
    // Use this for initialization
    void Start ()
    {
        game = GameObject.Find("Game").GetComponent<Game>();


        string nameTeam1 = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam1.nameShort;
        string nameTeam2 = GameEngineSingleton<PlayerProfile>.Instance.selectedTeam2.nameShort;
        nameTeam1 = nameTeam1.Replace(' ', '\n');
        nameTeam1 = nameTeam1.Replace('_', ' ');
        nameTeam2 = nameTeam2.Replace(' ', '\n');
        nameTeam2 = nameTeam2.Replace('_', ' ');

        Text teamName1 = GameObject.Find("StatsName (1)").GetComponent<Text>();
        Text teamName2 = GameObject.Find("StatsName (2)").GetComponent<Text>();

        teamName1.text = nameTeam1;
        teamName2.text = nameTeam2;

        stats = new Text[2];
        stats[0] = GameObject.Find("StatsValues (1)").GetComponent<Text>();
        stats[1] = GameObject.Find("StatsValues (2)").GetComponent<Text>();
	}

    public override void OnMenuOpen()
    {
        base.OnMenuOpen();
        for (int t = 1; t <= 2; t++)
        {
            // Game's stat arrays are indexed by team 1 and 2 while the columns are 0 and 1. Each
            // column is one newline-separated string in fixed order: sets won, points, power
            // shots, service winners, net, out, good blocks, bad blocks.
            stats[t - 1].text = game.stat_setswon[t].ToString() + "\n" + game.Points(t == 1 ? Game.Team.Team1 : Game.Team.Team2) + "\n" + game.stat_powershot[t] + "\n" + game.stat_servicewinners[t] + "\n" + game.stat_net[t] + "\n" + game.stat_out[t] + "\n" + game.stat_blockgood[t] + "\n" + game.stat_blockbad[t];
        }

        Game.SetPause(!dontPause);
    }

    public void OnBackToMenuClicked()
    {
        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        Game.SetPause(false);
        game.UnloadOnShowInterstitial();
        Application.LoadLevel("Menu");
    }

    public override void OnMenuClosed()
    {
        Game.SetPause(false);
        base.OnMenuClosed();
    }

    public void HideResumeButtonAndDontPause()
    {
        // FindChild returns null when no such child exists, so a menu without a resume button
        // still works.
        Transform t = transform.FindChild("ButtonResume");
        if (t != null)
        {
            t.gameObject.SetActive(false);
        }
        dontPause = true;
    }


    private Game game;
    private Text[] stats;
    private bool dontPause = false;
}
