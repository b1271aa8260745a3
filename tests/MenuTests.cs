/*
 * Plays the main menu and end screen through Game.Step one frame at a time, judging state by which
 * clips play and which scene Host reports loaded.
 */
using UnityEngine;
using Xunit;
using static Game;

public class MenuTests
{
	static void Press(string name)
	{
		Game.Step(1, 0, 0, name);
	}

	/// <summary>Moves the selection with Vertical and gives the button that plays its select clip.</summary>
	static string Select(float vertical)
	{
		Game.Step(1, 0, vertical);
		// Every button playing "select" is appended, so if two played at once the equality checks
		// on the result would fail.
		string selected = "";
		foreach (string button in new[] { "Start Button", "Quit Button", "Presentation Button" })
			if (Plays(button, "select"))
				selected += button;
		Game.Step(30);
		return selected;
	}

	[Fact]
	public void TheLogoFadesInThenAnyKeyBringsTheMenuAndStartLoadsTheLevel()
	{
		Game.Load("MainMenu");
		// At frame 110 the logo fade has not begun; by frame 130 it plays.
		Game.Step(110);
		Assert.False(Plays("Logo", "fadein"));
		Game.Step(20);
		Assert.True(Plays("Logo", "fadein"));

		Press("Merge");
		Assert.True(Plays("White Plane", "fadein") && Plays("Start Button", "fadein") && Plays("Presentation Button", "fadein"));
		Assert.True(Plays("Start Button", "select"));
		Game.Step(30);

		Press("Special");   // on Start
		Assert.True(Plays("Main Camera", "cameraFadeOut"));
		Game.Step(50);
		// The camera fade-out runs on for a time: 50 frames after Start the menu is still loaded,
		// and 61 frames after it the level is.
		Assert.Equal("MainMenu", Host.SceneName);
		Game.Step(11);
		Assert.Equal("BedLevel", Host.SceneName);
	}

	[Fact]
	public void TheSelectionWrapsAtBothEndsAndTheSheetsPageAndCloseOnEscapeMergeOrSpecial()
	{
		Game.Load("MainMenu");
		Game.Step(130);
		Press("Special");
		Game.Step(30);
		Assert.Equal("Presentation Button", Select(1));
		Assert.Equal("Start Button", Select(-1));
		Assert.Equal("Presentation Button", Select(1));

		Press("Merge");
		Assert.True(Plays("Presentation Sheet 1", "fadein") && Plays("Start Button", "fadeout"));
		Game.Step(30);
		// One frame of Horizontal 1 pages forward; 70 frames of -1 go back one sheet only, to
		// sheet 1.
		Game.Step(1, 1);
		Assert.True(Plays("Presentation Sheet 2", "fadein") && Plays("Presentation Sheet 1", "fadeout"));
		Game.Step(70, -1);
		Assert.True(Plays("Presentation Sheet 1", "fadein") && Plays("Presentation Sheet 2", "fadeout"));

		// each of the three closes the sheets; the same press does not open them again
		foreach (string close in new[] { "Escape", "Merge", "Special" })
		{
			Press(close);
			Assert.True(Plays("Presentation Sheet 1", "fadeout") && Plays("Start Button", "fadein"), close);
			Game.Step(30);
			Press("Merge");
			Assert.True(Plays("Presentation Sheet 1", "fadein"), close);
			Game.Step(30);
		}
		Press("Escape");
		Game.Step(30);
		Assert.Equal("Quit Button", Select(1));
		// Selecting Quit alone asks for nothing; only Merge on it sets QuitRequested.
		Assert.False(Host.QuitRequested);
		Press("Merge");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TheEndScreenIgnoresKeysForThreeSecondsThenAnyKeyLoadsTheMenu()
	{
		Game.Load("EndScene");
		Press("Merge");
		Game.Step(170);
		// The Merge press, the 170 frames and this press all fall inside the ignored time, so
		// neither loads the menu.
		Press("Special");   // at 2.9 s
		Game.Step(60);
		Assert.Equal("EndScene", Host.SceneName);
		// 232 frames in, past the wait, any key, here P, loads the menu within its one frame.
		Press("P");
		Assert.Equal("MainMenu", Host.SceneName);
	}

	[Fact]
	public void EscapeInTheLevelLeadsToTheMenuAndTheLevelWorksWhenStartedAgain()
	{
		Game.Load("BedLevel");
		Game.Step(10);
		// Leaving during the intro, before its 600 frames end, and starting again must give a
		// level where walking to Jack and merging works with no exceptions or errors.
		Press("Escape");
		Assert.Equal("MainMenu", Host.SceneName);
		Game.Step(130);
		Press("Special");
		Game.Step(30);
		Press("Special");
		Game.Step(61);
		Assert.Equal("BedLevel", Host.SceneName);

		Game.Step(600);
		Game.Step(56, 1);
		Press("Merge");
		Game.Step(200);
		Assert.Equal("Jack", Game.Find("Puppeteer").GetComponent<Puppeteer>().puppetObject.name);
		string output = Game.Output();
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("Error", output);
	}
}
