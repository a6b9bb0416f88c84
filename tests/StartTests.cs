/*
 * Builds a two-team match scene for the other tests, then runs the example program with the
 * console redirected and checks that the printed report contains expected fragments.
 */
using System;
using System.IO;
using Xunit;

// The engine stand-in is one scene for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Match
{
	public static MatchScene Build()
	{
		return MatchScene.Build(
			new TeamDefinition { nameShort = "BEACH_BOYS", r = 255, g = 0, b = 0 },
			new TeamDefinition { nameShort = "SAND STORM", r = 0, g = 0, b = 255 },
			new LocationDefinition { sandR = 240, sandG = 220, sandB = 160 });
	}
}

public class StartTests
{
	[Fact]
	public void ExamplePlaysTheMatchSceneAndPrintsWhatTheScriptsProduced()
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Program.Main();
		}
		finally
		{
			// Restoring the saved writer in finally keeps later tests printing to the real console
			// even when Main throws.
			Console.SetOut(console);
		}
		string printed = output.ToString();
		// Each check matches a substring, so the spacing inside the quoted fragments must match
		// exactly.
		Assert.Contains("Player2     Team2     at (0.5", printed);
		Assert.Contains("touches 2: button1  2", printed);
		Assert.Contains("sets:  \"21\" \"5\" \"\" / \"18\" \"7\" \"\"", printed);
		Assert.Contains("stats team 1: 0 26 ", printed);
		Assert.Contains("after OK: paused False, timeScale 1", printed);
	}
}
