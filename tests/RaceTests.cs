using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	static int Prize(World w, int index) { return w.M.inventory[3].items[0].prizemoney[index]; }

	// Both cars cross the line with these ETs and RTs through the game's own finish calls (opponent first).
	static void Finish(World w, float playerET, float playerRT, float oppET, float oppRT)
	{
		GameManager m = w.M;
		m.player.RT = playerRT;
		m.Opponent.reaction = oppRT;
		m.ETbeginTimeOpponent = Time.time - oppET;
		m.opponentCrossFinishline();
		m.ETbeginTimePlayer = Time.time - playerET;
		m.StartCoroutine(m.playerCrosslineSingleplayer());
		w.Wait(1.5f);
	}

	static void Result(World w, bool win) { Finish(w, 3f, win ? .1f : .5f, 3.1f, .3f); }

	// Job 2: tracks menu, left lane, TAP TO CONTINUE, burnout, prestage/stage/yellow/green lamps, reaction time,
	// launch, both cars finish, winner by total time, prize, best records, saved, scores sent.
	[Fact]
	public void SinglePlayerRaceFromTracksMenuToResult()
	{
		using (var w = new World(World.P("car00 race count", 1)))
		{
			GameManager m = w.M;
			w.Tap("raceBTN");
			w.Tap("leftLaneBTN");
			w.Tap("track01BTN");
			w.Wait(1.5f);
			w.Until(gamestate.tapToContinue, 1);
			lightTree_controller tree = m.lightTree;
			Assert.Equal(1, m.player.lane);
			Assert.False(w.Visible("tutorialPage1"));
			Assert.Equal("ROUND 1 QUALIFYING", w.Label("raceInfoUPPER0"));
			Assert.Equal(m.player.playername.ToUpper(), w.Label("raceInfoCPU0"));
			Assert.Equal(m.Opponent.name, w.Label("raceInfoPLAYER0"));

			w.Tap("tapToContinue");
			Assert.Equal(gamestate.waitingForBurnout, m.gameState);
			Assert.False(w.Visible("tapToContinue"));
			w.Wait(1);
			w.Throttle(1);
			w.Until(gamestate.burnout, 1);
			w.Wait(2);
			Assert.NotEqual("00%", w.Label("burnoutPercent"));
			w.Throttle(0);
			w.Until(gamestate.prestaged, 10);
			Assert.True(tree._flareP2stagingA[0].activeSelf);	// lane 1 lights the P2 lamps
			w.Until(gamestate.staged, 10);
			Assert.True(tree._flareP2stagingB[0].activeSelf);
			w.Until(gamestate.green, 10);
			Assert.True(tree._flareP2yellow[0].activeSelf);

			w.LaunchAndFinish();
			Assert.InRange(m.player.RT, 0.001f, 0.1f);
			Assert.Equal(m.player.RT.ToString(".000"), w.Label("scoreboardReaction1"));
			Assert.Equal(m.ETbeginTimeOpponent - m.raceBeginTime, m.Opponent.reaction);	// measured to its launch frame
			Assert.Equal(m.Opponent.reaction.ToString(".000"), w.Label("scoreboardReaction0"));
			Assert.True(tree._flareP2green[0].activeSelf);
			Assert.True(m.player_finishedRace && m.NPC_finishedRace);
			Assert.Equal(m.player.ET + m.player.RT, m.player.TT);
			Assert.Equal(m.player.TT <= m.Opponent.TT, m.player.hasWon);
			Assert.Equal(m.player.hasWon ? "WINNER" : "LOSER", w.UI.winlose_left.sprite.spriteName);
			Assert.StartsWith(m.player.TT.ToString("0.000"), w.Label("raceInfoCPU4"));
			Assert.Equal(Prize(w, m.player.hasWon ? 1 : 5), (int)m.credits);
			Assert.Equal(m.player.ET, m.player.bestET);
			Assert.Equal(m.player.RT, m.player.bestRT);

			JObject prefs = JObject.Parse(File.ReadAllText(w.PrefsPath));
			Assert.Equal(2, (int)prefs["PlayerPrefs"]["car00 race count"]);
			Assert.Equal(m.player.ET, (float)prefs["PlayerPrefs"]["car00 best Lap Time"]);
			Assert.Equal((int)m.credits, (int)prefs["ObscuredPrefs"]["credits"]);
			Assert.Contains("PlayGames: submitScore", w.Log);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 3: tap after a race gives the next round after a win (semi -> final) or round 1 after a loss;
	// winning the final raises the track's level and starts again at round 1.
	[Fact]
	public void TapAfterRaceGivesNextRoundAndFinalRaisesLevel()
	{
		using (var w = new World(World.P("car00 race count", 1, "track00 round", 3)))
		{
			GameManager m = w.M;
			w.OpenRace();
			w.StageToGreen();
			w.LaunchAndFinish();
			bool won = m.player.hasWon;
			w.Tap("tapToContinue");
			Assert.Equal(gamestate.tapToContinue, m.gameState);
			Assert.Equal(won ? 4 : 1, m.round[0]);
			Assert.Equal(won ? "ROUND 4 FINAL" : "ROUND 1 QUALIFYING", w.Label("raceInfoUPPER0"));
			Assert.Equal(m.Opponent.name, w.Label("raceInfoCPU0"));
			if (won)
			{
				w.StageToGreen();
				w.LaunchAndFinish();
				won = m.player.hasWon;
				Assert.Equal(won ? 1 : 0, m.level[0]);
				Assert.Equal(won ? "LEVEL UP" : "LOSER", w.UI.winlose_right.sprite.spriteName);
				w.Tap("tapToContinue");
				Assert.Equal(1, m.round[0]);
				Assert.Equal("DESERT STRIP  LEVEL " + (won ? 2 : 1), w.Label("raceInfoUPPER1"));
			}
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 4: throttle held at green is REDLIGHTED; steering across the centre line is CENTRELINE CROSSED;
	// either way the opponent wins and the next race is round 1 again.
	[Fact]
	public void JumpStartAndCentrelineDisqualify()
	{
		using (var w = new World(World.P("car00 race count", 1, "track00 round", 2)))
		{
			GameManager m = w.M;
			w.OpenRace();
			w.Tap("tapToContinue");
			w.Wait(1);
			w.Throttle(1);
			w.Until(gamestate.racing, 20);
			Assert.True(m.player.isDisqualified);
			Assert.Equal("REDLIGHTED", w.Label("disqualifiedLabel"));
			Assert.True(m.lightTree._flareP1red[0].activeSelf);		// lane 2 lights the P1 lamps
			w.Until(gamestate.tapToContinue, 30);
			w.Throttle(0);
			w.Wait(1.5f);
			Assert.False(m.player.hasWon);
			Assert.Equal(1, m.Opponent.wins);
			Assert.Equal("DISQUALIFIED", w.UI.winlose_right.sprite.spriteName);
			Assert.Equal("---", w.Label("raceInfoPLAYER4"));
			w.Tap("tapToContinue");
			Assert.Equal(1, m.round[0]);
			Assert.False(w.Visible("disqualifiedLabel"));

			w.StageToGreen();
			w.Throttle(1);
			w.Until(gamestate.racing, 2);
			Input.SetAxis("Horizontal", -1);
			for (int i = 0; i < 200 && !m.player.isDisqualified; i++) w.Frame();
			Input.SetAxis("Horizontal", 0);
			Assert.Equal("CENTRELINE CROSSED", w.Label("disqualifiedLabel"));
			w.Until(gamestate.tapToContinue, 30);
			w.Throttle(0);
			w.Wait(1.5f);
			Assert.False(m.player.hasWon);
			Assert.Equal(0, m.player.wins);
			Assert.Equal("DISQUALIFIED", w.UI.winlose_right.sprite.spriteName);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 13: pause/resume by button, Escape and going to the background; camera button; pedal; touch
	// steering; restart waits for the camera to face forward and starts again.
	[Fact]
	public void InRaceHudPauseCameraPedalSteeringRestart()
	{
		using (var w = new World(World.P("car00 race count", 1, "4ANDSIC", 1)))		// tilt steering off
		{
			GameManager m = w.M;
			w.OpenRace();
			w.Tap("OnPauseBtn");
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("PAUSED", w.Label("androidPauseMenuLabel"));
			w.Tap("OnResumeBtn");
			Assert.Equal(1, Time.timeScale);
			Assert.False(w.Visible("androidPauseMenuLabel"));
			w.Key(KeyCode.Escape);
			Assert.Equal(0, Time.timeScale);
			w.Key(KeyCode.Escape);
			Assert.Equal(1, Time.timeScale);
			Engine.ApplicationPause(true);
			w.Frame();
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("PAUSED", w.Label("androidPauseMenuLabel"));
			Engine.ApplicationPause(false);
			w.Tap("OnResumeBtn");

			Camera[] cams = m.cam.drivingCameras;
			w.Tap("cameraBTN");
			Assert.Equal(1, m.camMode);
			Assert.True(cams[1].enabled && !cams[0].enabled);
			for (int i = 1; i < cams.Length; i++) w.Tap("cameraBTN");
			Assert.Equal(0, m.camMode);
			Assert.True(cams[0].enabled && !cams[1].enabled);

			w.Tap("tapToContinue");
			w.Wait(1);
			w.Hold("accelPedal");
			Assert.Equal(1f, m.player.controller.throttle);
			Assert.Equal(gamestate.burnout, m.gameState);
			w.Release("accelPedal");
			Assert.Equal(0f, m.player.controller.throttle);
			w.Until(gamestate.green, 20);
			w.Hold("accelPedal");
			w.Until(gamestate.racing, 1);
			w.Wait(0.3f);
			Transform car = m.player.go.transform;
			w.Hold("touchSteerLeft");
			w.Wait(0.2f);
			w.Release("touchSteerLeft");
			float left = car.forward.x;
			Assert.True(left < -0.01f, "heading after steering left: " + left);
			w.Hold("touchSteerRight");
			w.Wait(0.4f);
			w.Release("touchSteerRight");
			Assert.True(car.forward.x > left + 0.01f, "heading after steering right: " + car.forward.x);

			w.Tap("restartBTN");
			Assert.Equal(gamestate.tapToContinue, m.gameState);
			Assert.Equal(m.spawnPoint[m.player.lane].position.z, car.position.z);
			Assert.True(m.cam00controller.lookForward);
			w.Tap("tapToContinue");
			Assert.False(m.player.controller.input);
			for (int i = 0; i < 100 && m.cam00controller.lookForward; i++) w.Frame();
			w.Frame();
			Assert.True(m.player.controller.input);
			w.Hold("accelPedal");
			w.Until(gamestate.burnout, 1);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 13: exit to the main menu from the pause menu (leaving a running race loses the round), and exit
	// to the upgrade garage.
	[Fact]
	public void InRaceHudExitsToMenuAndGarage()
	{
		using (var w = new World(World.P("car00 race count", 1, "track00 round", 2)))
		{
			GameManager m = w.M;
			w.OpenRace();
			w.StageToGreen();
			w.Throttle(1);
			w.Until(gamestate.racing, 2);
			w.Throttle(0);
			w.Tap("OnPauseBtn");
			w.Tap("OnExitBtn");
			w.Wait(0.5f);
			Assert.Equal(gamestate.mainmenu, m.gameState);
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(1, m.round[0]);
			Assert.True(w.Visible("raceBTN"));
			Assert.False(w.Visible("OnPauseBtn"));

			w.OpenRace();
			w.Tap("upgradesHUDBTN");
			w.Wait(1);
			Assert.Equal(gamestate.mainmenu, m.gameState);
			Assert.True(w.Visible("buyBTN"));
			Assert.Equal("ENGINE STAGE 0", w.Label("nameTitle"));
			Assert.False(w.Visible("OnPauseBtn"));
			Assert.False(w.Visible("tapToContinue"));
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 16: the first race shows the tutorial pages; each tap shows the next; the last closes them.
	[Fact]
	public void FirstRaceShowsTutorialPages()
	{
		using (var w = new World())
		{
			w.Tap("raceBTN");
			w.Tap("track01BTN");
			w.Wait(1.5f);
			Assert.True(w.Visible("tutorialPage1"));
			w.Tap("tutorialPage1");
			Assert.False(w.Visible("tutorialPage1"));
			Assert.True(w.Visible("tutorialPage2"));
			w.Tap("tutorialPage2");
			Assert.True(w.Visible("tutorialPage3"));
			w.Tap("tutorialPage3");
			Assert.False(w.Visible("tutorialPage3"));
			Assert.False(w.M.tutorial);
			Assert.True(w.Visible("tapToContinue"));
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Rules: the lower total time (ET + RT) wins, not the lower ET; a tie in total time goes to the player;
	// equal ETs get .001-.005 s added to the opponent's; a win pays prizemoney[round], a loss prizemoney[5].
	[Fact]
	public void WinnerByTotalTimeTiesAndPrizes()
	{
		using (var w = new World(World.P("car00 race count", 1, "track00 round", 3)))
		{
			GameManager m = w.M;
			w.OpenRace();
			int credits = m.credits;
			Finish(w, 3.0f, .40f, 3.1f, .10f);		// better ET, worse total
			Assert.False(m.player.hasWon);
			Assert.Equal(credits += Prize(w, 5), (int)m.credits);
			Finish(w, 3.2f, .05f, 3.0f, .30f);		// worse ET, better total
			Assert.True(m.player.hasWon);
			Assert.Equal(credits += Prize(w, 3), (int)m.credits);

			float t = Time.time, pET = t - (t - 3f), oET = t - (t - 2.75f);
			Finish(w, 3f, .5f, 2.75f, (pET + .5f) - oET);	// equal totals (exact in float)
			Assert.Equal(m.player.TT, m.Opponent.TT);
			Assert.True(m.player.hasWon);

			Finish(w, 3f, .2005f, 3f, .2f);			// equal ETs, RT .0005 s slower
			Assert.InRange(m.Opponent.ET - m.player.ET, .0009f, .0051f);
			Assert.True(m.player.hasWon);
			Assert.Equal(0, m.level[0]);
		}
	}

	// Rules: a win advances the round, a loss (even in the final) or a disqualification (even with the better
	// time) goes back to round 1; only winning round 4 raises the level, pays prizemoney[4] and wraps to round 1.
	[Fact]
	public void RoundsAdvanceResetAndLevelUpOnlyOnFinal()
	{
		using (var w = new World(World.P("car00 race count", 1, "track00 round", 3)))
		{
			GameManager m = w.M;
			w.OpenRace();
			Result(w, true);
			Assert.Equal(0, m.level[0]);
			w.Tap("tapToContinue");
			Assert.Equal(4, m.round[0]);
			Result(w, false);
			Assert.Equal(0, m.level[0]);
			w.Tap("tapToContinue");
			Assert.Equal(1, m.round[0]);
			for (int round = 2; round <= 4; round++)
			{
				Result(w, true);
				w.Tap("tapToContinue");
				Assert.Equal(round, m.round[0]);
			}
			int credits = m.credits;
			Result(w, true);
			Assert.True(m.player.wonFinal);
			Assert.Equal(1, m.level[0]);
			Assert.Equal(credits + Prize(w, 4), (int)m.credits);
			w.Tap("tapToContinue");
			Assert.Equal(1, m.round[0]);

			Result(w, true);
			w.Tap("tapToContinue");
			Assert.Equal(2, m.round[0]);
			int oppWins = m.Opponent.wins;
			m.player.isDisqualified = true;
			Finish(w, 2f, .01f, 3.1f, .3f);
			Assert.False(m.player.hasWon);
			Assert.Equal(oppWins + 1, m.Opponent.wins);
			w.Tap("tapToContinue");
			Assert.Equal(1, m.round[0]);
		}
	}

	// Rule: after a win the CPU's power is its own base plus the new opponent's bonus range and the track level,
	// nothing of the opponent before.
	[Fact]
	public void CpuPowerAfterAWinComesFromTheNewOpponentAndTrackLevel()
	{
		using (var w = new World(World.P("car00 race count", 1, "track01", 1, "track01 level", 3)))
		{
			GameManager m = w.M;
			w.OpenRace(2);
			Result(w, true);
			w.Tap("tapToContinue");
			Assert.Equal(2, m.round[1]);
			NPC_VehicleController cpu = m.NPCvehicle;
			Assert.Equal(5.3f, cpu.baseEnginePower);
			float bonus = cpu.enginePower - cpu.baseEnginePower - 3 * m.inventory[3].items[1].trackDifficultyFactor;
			Assert.InRange(bonus, m.Opponent.enginePowerBonusMin - 1e-4f, m.Opponent.enginePowerBonusMax + 1e-4f);
		}
	}
}
