/*
 * Builds a match scene with Match.Build and checks the HUD labels, the pause and after-match stats
 * menu, tutor hints and the menu stack, reading state through Game.IsPause, Time.timeScale and
 * menuManager.CurrentMenu. Text finds a label by GameObject name, so only active objects count,
 * and a missing one throws a NullReferenceException.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
	private static string Text(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	[Fact]
	public void HudShowsTheTeamsTheSetsReachedAndMovesBelowTheBanner()
	{
		MatchScene scene = Match.Build();
		// stat_score is indexed [team, set], both starting at 1. With set at 2, the third set's
		// labels stay empty.
		scene.game.set = 2;
		scene.game.stat_score[1, 1] = 21;
		scene.game.stat_score[2, 1] = 18;
		scene.game.stat_score[1, 2] = 5;
		scene.game.stat_score[2, 2] = 7;
		Screen.height = 1920;
		GameEngineAds ads = GameEngineSingleton<GameEngineAds>.Instance;
		ads.bannerShown = true;
		ads.bannerRect = new Rect(0, 0, 1080, 100);

		Engine.Frame(1 / 60f);

		Assert.Equal("BEACH BOYS", Text("Name (1)"));
		Assert.Equal("SAND\nSTORM", Text("Name (2)"));
		Assert.Equal(new[] { "21", "5", "", "18", "7", "" }, new[] { Text("Set1 (1)"), Text("Set2 (1)"), Text("Set3 (1)"), Text("Set1 (2)"), Text("Set2 (2)"), Text("Set3 (2)") });
		// The expected -56.25 equals -100 × 1080 / 1920: the 100-pixel banner on a 1920-pixel-high
		// screen, scaled by 1080/1920.
		Assert.Equal(-56.25f, ((RectTransform)scene.hud.hudScore).anchoredPosition.y, 3);
		Assert.Equal(-56.25f, ((RectTransform)scene.hud.hudPause).anchoredPosition.y, 3);

		scene.hud.ShowSetPoint(Game.Team.Team1);
		scene.hud.ShowMatchPoint(Game.Team.Team2);
		scene.hud.ShowYouWonTheSet();
		scene.hud.ShowYouLostTheSet();
		foreach (Transform animation in new[] { scene.hud.setPoint, scene.hud.matchPoint, scene.hud.youWon, scene.hud.youLost })
		{
			Assert.True(animation.GetComponent<Animation>().isPlaying);
		}
	}

	[Fact]
	public void PauseMenuShowsTheStatsPausesAndResumes()
	{
		MatchScene scene = Match.Build();
		Game game = scene.game;
		game.stat_score[1, 1] = 21;
		game.stat_score[1, 2] = 4;
		game.stat_score[2, 1] = 15;
		int[][] stats = { game.stat_setswon, game.stat_powershot, game.stat_servicewinners, game.stat_net, game.stat_out, game.stat_blockgood, game.stat_blockbad };
		for (int i = 0; i < stats.Length; i++)
		{
			stats[i][1] = i + 1;
			stats[i][2] = i + 10;
		}

		scene.hud.OnPauseClicked();

		Assert.Same(scene.menuPause, scene.menuManager.CurrentMenu);
		Assert.True(scene.menuPause.gameObject.activeSelf);
		Assert.True(Game.IsPause());
		Assert.Equal(0, Time.timeScale);
		// Lines read sets won, total points, then the other six stats in array order. Team 1 gets
		// 1, then 21 + 4 = 25, then 2 to 7; team 2 gets 10, then 15, then 11 to 16.
		Assert.Equal("1\n25\n2\n3\n4\n5\n6\n7", Text("StatsValues (1)"));
		Assert.Equal("10\n15\n11\n12\n13\n14\n15\n16", Text("StatsValues (2)"));
		Assert.Equal("SAND\nSTORM", Text("StatsName (2)"));

		scene.hud.OnPauseClicked();

		Assert.Null(scene.menuManager.CurrentMenu);
		Assert.False(scene.menuPause.gameObject.activeSelf);
		Assert.False(Game.IsPause());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AfterTheMatchTheStatsStayUpWithoutResumeAndBackToMenuLeavesWithAnInterstitial()
	{
		MatchScene scene = Match.Build();
		scene.hud.ShowStatsAfterGame();

		Assert.Same(scene.menuPause, scene.menuManager.CurrentMenu);
		Assert.False(Game.IsPause());
		// Find sees only active objects, so null means the resume button is absent or hidden.
		Assert.Null(GameObject.Find("ButtonResume"));

		scene.menuPause.OnBackToMenuClicked();

		Assert.False(Game.IsPause());
		Assert.Equal(1, GameEngineSingleton<GameEngineAds>.Instance.interstitialsShown);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Game"));
	}

	[Fact]
	public void TutorHintSlowsThenPausesOnceAndOkResumes()
	{
		MatchScene scene = Match.Build();
		scene.hud.ShowTutor(Hud.TutorInfo.block1);
		scene.hud.ShowTutor(Hud.TutorInfo.block1);

		// The first call only slows time to 0.1 and opens no dialog yet. The second call adds no
		// dialog, as the single DialogTutor below shows.
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Null(scene.menuManager.CurrentMenu);
		Engine.Run(1.1f);

		DialogTutor dialog = Assert.IsType<DialogTutor>(scene.menuManager.CurrentMenu);
		Assert.Single(Object.FindObjectsOfType<DialogTutor>());
		Assert.Equal("DEFENSE", dialog.labelHeader.text);
		Assert.Equal("OK", dialog.labelButtonLeft.text);
		Assert.StartsWith("You can either stay back", dialog.labelTitle.text);
		Assert.True(Game.IsPause());

		// A pause click while the hint is up leaves the dialog on top instead of opening the pause
		// menu.
		scene.hud.OnPauseClicked();
		Assert.Same(dialog, scene.menuManager.CurrentMenu);

		dialog.OnLeftButtonClicked();

		// Uses == rather than Assert.Null, because a destroyed object is still a reference but
		// compares equal to null through UnityEngine.Object's operator.
		Assert.True(dialog == null);
		Assert.Null(scene.menuManager.CurrentMenu);
		Engine.Run(1.1f);
		Assert.False(Game.IsPause());
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void HintsThatDoNotAskToSlowOpenAtOnce()
	{
		MatchScene scene = Match.Build();
		scene.hud.ShowTutor(Hud.TutorInfo.welcome);

		Assert.IsType<DialogTutor>(scene.menuManager.CurrentMenu);
		Assert.True(Game.IsPause());

		((DialogTutor)scene.menuManager.CurrentMenu).OnLeftButtonClicked();
		Engine.Frame(1 / 60f);
		Assert.False(Game.IsPause());
	}

	[Fact]
	public void ShowingAMenuWithoutPushClosesTheOpenOnes()
	{
		MatchScene scene = Match.Build();
		scene.hud.ShowTutor(Hud.TutorInfo.welcome);
		Menu dialog = scene.menuManager.CurrentMenu;
		scene.menuManager.PushMenu(scene.menuPause);
		scene.menuManager.PopMenu();
		Assert.Same(dialog, scene.menuManager.CurrentMenu);

		scene.menuManager.PushMenu(scene.menuPause);
		// Traced: the stack [dialog, pause] becomes [pause] after ShowMenu without push, so a
		// single pop empties it.
		scene.menuManager.ShowMenu(scene.menuPause, false);

		Assert.False(dialog.gameObject.activeSelf);
		Assert.Same(scene.menuPause, scene.menuManager.CurrentMenu);
		scene.menuManager.PopMenu();
		Assert.Null(scene.menuManager.CurrentMenu);
	}
}
