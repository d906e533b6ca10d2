using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Each test starts from a new launch's state and drives the game through the example's moves.</summary>
public class GameTests
{
	readonly StringWriter printed = new();
	static GameplayHandlerScript Handler => Example.handler;
	static PlayerControlMove Player => Example.player;
	static Animator Animator => Player.GetComponent<Animator>();

	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		GameplayHandlerScript.CurrentScore = 0;
		GameplayHandlerScript.isComplete = false;
		PlayerControlMove.gameplay = true;
		PlayerControlMove.complete = false;
		rotationScript.rotateWheel = false;
		Console.SetOut(printed);
	}

	/// <summary>Plays the moves and returns what the stand-ins printed meanwhile.</summary>
	string Play(params string[] moves)
	{
		printed.GetStringBuilder().Clear();
		foreach (var move in moves)
			Example.Move(move);
		return printed.ToString();
	}

	/// <summary>
	/// Indices whose own active flag is set: with only the third level active this gives {2}.
	/// </summary>
	static int[] Shown(GameObject[] all) => Enumerable.Range(0, all.Length).Where(i => all[i].activeSelf).ToArray();

	[Fact]
	public void LoadShowsTheSavedLevelAndCar()
	{
		// Levels 3 shows level index 2 with labels 3 and 4, SelectedBus 2 shows car and fake car
		// index 1, and cash 7 reaches the HUD.
		Play("pref SelectedBus 2", "pref Levels 3", "pref UserCash 7", "load");
		Assert.Equal(new[] { 2 }, Shown(Handler.Levels));
		Assert.Equal(new[] { 1 }, Shown(Handler.Cars));
		Assert.Equal(new[] { 1 }, Shown(Handler.CarsFake));
		Assert.Equal("LEVEL 3 3 4 7 0", string.Join(" ", new[] { Handler.LevelText, Handler.currentLvl, Handler.nextLvl, Handler.cashText, Handler.ScoreGameplay }.Select(t => t.text)));

		// Beyond the ten built levels, one level is still shown and the label keeps the saved
		// number.
		Play("pref Levels 12", "load");
		Assert.Single(Shown(Handler.Levels));
		Assert.Equal("LEVEL 12", Handler.LevelText.text);
	}

	[Fact]
	public void LoadShowsTheBannerUnlessAdsAreRemoved()
	{
		// One frame of 0.02 s is run so that the Start methods, which Engine.Frame calls, get
		// their turn.
		Assert.Contains("ad: banner Bottom", Play("load", "run 0.02"));
		Assert.DoesNotContain("ad:", Play("pref removeads 2", "load", "run 0.02"));
	}

	[Fact]
	public void PlayStartsTheCountdownWheelsAndEngine()
	{
		var sounds = Play("load", "play");
		Assert.False(Handler.MainMenu.activeSelf);
		Assert.True(Handler.count.activeSelf);
		Assert.True(rotationScript.rotateWheel);
		Assert.Contains("sound: engine", sounds);
		Assert.DoesNotContain("sound: engine", Play("pref Sound 1", "load", "play"));
	}

	[Fact]
	public void DriveMovesTheCarScoreBarWheelAndCamera()
	{
		// Two seconds are 100 frames; a z near 10 means about 0.1 per frame. The score is the
		// whole part of z, and the bar is that part over totalDistance.
		Play("load", "play", "run 2");
		float z = Player.transform.position.z;
		Assert.InRange(z, 9.9f, 10.1f);
		Assert.Equal(((int)z).ToString(), Handler.ScoreGameplay.text);
		Assert.Equal((int)z / (float)Handler.totalDistance, Handler.Bar.fillAmount, 0.001f);
		Assert.NotEqual(0, Handler.Cars[0].transform.GetChild(0).eulerAngles.x);
		var camera = Example.follow.transform.position;
		Assert.Equal(0, camera.x, 0.01f);
		Assert.Equal(z - Example.follow.distance, camera.z, 0.01f);
	}

	[Fact]
	public void SteerSetsLeftAndSparkStopsTheParticlesHalfASecondLater()
	{
		Play("load", "play", "down");
		Assert.True(Animator.GetBool("Left"));
		Assert.True(Player.particls.isPlaying);
		// 0.48 s is 24 frames, so the particles still play; the 25th frame, 0.5 s after the spark,
		// stops them.
		Play("up", "spark", "run 0.48");
		Assert.False(Animator.GetBool("Left"));
		Assert.True(Player.particls.isPlaying);
		Play("run 0.02");
		Assert.False(Player.particls.isPlaying);
		// Once the car stops at the finish, the button does nothing.
		Play("finish", "down");
		Assert.False(Animator.GetBool("Left"));
	}

	[Fact]
	public void CoinsAddSavedCash()
	{
		Play("load", "play", "coin 1", "coin 2");
		Assert.Equal(2, PlayerPrefs.GetInt("UserCash"));
		Assert.Equal("2", Handler.cashText.text);
		Assert.All(Example.coins, coin => Assert.False(coin.GetComponent<MeshRenderer>().enabled));
	}

	[Fact]
	public void FireZoneTurnsTheCarUntilItLeaves()
	{
		Play("load", "play", "fire");
		Assert.Same(Player.turn, Animator.runtimeAnimatorController);
		Play("road");
		Assert.Same(Player.road, Animator.runtimeAnimatorController);
	}

	[Fact]
	public void FinishStopsTheCarAndCompletesASecondLater()
	{
		Play("load", "play", "run 1", "finish");
		float z = Player.transform.position.z;
		string score = Handler.ScoreGameplay.text;
		// 49 frames leave the dialog hidden; the 50th, one second after the finish, shows it.
		Play("run 0.98");
		Assert.False(Handler.completeDia.activeSelf);
		var vibrated = Play("run 0.02");
		Assert.Equal(z, Player.transform.position.z);
		Assert.Equal("LEVEL 1 CLEARED", Handler.LevelTextComplete.text);
		Assert.Equal(score, Handler.CurrentScoreCompl.text);
		Assert.Equal("BEST :" + score, Handler.BestScoreCompl.text);
		Assert.Equal(score, PlayerPrefs.GetInt("BestScore").ToString());
		Assert.Equal(2, PlayerPrefs.GetInt("Levels"));
		Assert.Equal(28, Example.follow.distance);
		Assert.Contains("vibrate", vibrated);
		Assert.DoesNotContain("vibrate", Play("pref Vibrate 1", "load", "play", "finish", "run 1"));
	}

	[Fact]
	public void NextLoadsTheNextLevelWithTheScoreCarriedOn()
	{
		Play("load", "play", "run 1", "finish", "run 1");
		string score = Handler.CurrentScoreCompl.text;
		Play("next");
		Assert.Equal("LEVEL 2", Handler.LevelText.text);
		Assert.NotEqual("0", score);
		Assert.Equal(score, Handler.ScoreGameplay.text);
	}

	[Fact]
	public void FailShowsTheScoreAnAdEveryOtherFailAndTheSoundTwoSecondsOn()
	{
		// Which fail gets the interstitial is not fixed, only that it alternates, so the three
		// results are compared with each other.
		var ads = new bool[3];
		for (int i = 0; i < 3; i++)
		{
			// One second of driving scores about 5, above the saved best of 3, so the best becomes
			// this score. The ad comes 0.4 s after the fail and the sound 2 s after it.
			Play("pref BestScore 3", "load", "play", "run 1", "fail");
			Assert.Equal(Handler.ScoreGameplay.text, Handler.CurrentScoreFail.text);
			Assert.Equal("BEST :" + Handler.ScoreGameplay.text, Handler.BestScoreFail.text);
			Assert.DoesNotContain("ad:", Play("run 0.38"));
			ads[i] = Play("run 0.02").Contains("ad: interstitial");
			Assert.DoesNotContain("fail sound", Play("run 1.58"));
			Assert.Contains("fail sound", Play("run 0.02"));
		}
		Assert.Equal(ads[0], ads[2]);
		Assert.NotEqual(ads[0], ads[1]);
		// A lower score leaves the best alone.
		Play("pref BestScore 99", "load", "play", "fail");
		Assert.Equal("BEST :99", Handler.BestScoreFail.text);
	}

	[Fact]
	public void RestartReloadsTheLevelWithTheScoreBackToZero()
	{
		Play("load", "play", "run 1", "fail");
		var failed = Handler;
		Play("restart");
		// Restart rebuilds the scene, so Example holds a new handler.
		Assert.NotSame(failed, Handler);
		Assert.Equal("0", Handler.ScoreGameplay.text);
	}

	[Fact]
	public void BackLoadsTheMainMenuAfterAnAd()
	{
		var ads = Play("load", "run 0.02", "back");
		Assert.Equal("MainMenu", Engine.Scene);
		Assert.Contains("ad: interstitial", ads);
	}
}
