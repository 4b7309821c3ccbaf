/*
 * Drives the game's menus end to end through a World harness: each test builds a World from prefs
 * values, taps buttons and presses keys by name, advances frames or game time, then checks label
 * text, visibility, colours and the GameManager state reached through w.M. Most tests end by
 * asserting that Engine.ErrorCount is zero. Persistence is checked by opening a second World on
 * the first one's PrefsPath while the first is still in scope. Tests that change static state
 * (BillingStore.PayForTests, the screen resolution, Device's cached screen type) put it back in a
 * finally block so later tests do not inherit it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Calls GameManager's non-public instance method getBlueprintingPower on w.M by reflection and
	/// casts the result to float; if the method is renamed, GetMethod returns null and the Invoke
	/// call throws NullReferenceException, failing both blueprint tests.
	/// </summary>
	static float BlueprintPower(World w)
	{
		return (float)typeof(GameManager).GetMethod("getBlueprintingPower", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(w.M, null);
	}

	// Job 5: tracks: one bought with credits, one free by level, not-enough-credits popup -> buy credits;
	// the race then opens on the track chosen.
	[Fact]
	public void TracksUnlockByCreditsOrLevelAndNotEnoughCreditsOpensBuyCredits()
	{
		// Starts with 3000 credits and a "track01 level" value of 3. Buying track 2 costs 2500,
		// leaving 500; tapping track 3 then marks it purchased while credits stay at 500, so it
		// was freed by level rather than charged.
		using (var w = new World(World.P("track01 level", 3), new { credits = 3000 }))
		{
			w.Tap("raceBTN");
			Assert.Equal("2500", w.Label("trackCredits1"));
			Assert.Equal("OR LEVEL 2", w.Label("toUnlock1"));
			// No tap-to-race text is shown while track 2 is still locked.
			Assert.Null(w.Label("tapToRace1"));
			w.Tap("track02BTN");
			Assert.True(w.M.inventory[3].items[1].purchased);
			Assert.Equal("TAP TO RACE", w.Label("tapToRace1"));
			Assert.Equal("500", w.Label("creditLabel1"));
			w.Tap("track03BTN");
			Assert.True(w.M.inventory[3].items[2].purchased);
			Assert.Equal(500, (int)w.M.credits);
			w.Tap("track04BTN");
			Assert.False(w.M.inventory[3].items[3].purchased);
			// With 500 credits track 4 can be neither bought nor freed, so its tap opens the
			// not-enough-credits popup; that popup's buy button closes it and leads to the credit
			// store, whose first pack is priced $0.99.
			w.Tap("notEnoughCredits_buy");
			Assert.False(w.Visible("notEnoughCredits_buy"));
			Assert.Equal("$0.99", w.Label("IAPprice0"));
			w.Tap("buyCashMenu.OnBackBtn");
			// Track 3 is owned, so tapping it opens the race on that track; its info labels are
			// checked after 1.5 s of game time.
			w.Tap("track03BTN");
			w.Wait(1.5f);
			Assert.Equal("MOUNTAIN RACEWAY  LEVEL 1", w.Label("raceInfoUPPER1"));
			Assert.Equal("400", w.Label("topinfopanel5"));
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Rule: track unlock: exactly the price buys it, exactly the required level frees it, one short does not.
	[Fact]
	public void TrackUnlockBoundariesOfCreditsAndLevel()
	{
		// Exactly 2500 credits, the price of track 2: the purchase must succeed and leave 0. With
		// nothing left, track 3 can only be freed by level, so the test moves level[1] across the
		// boundary.
		using (var w = new World(null, new { credits = 2500 }))
		{
			w.Tap("raceBTN");
			Assert.Equal(Color.red, w.UI.tracksMenu.trackButtons[1].toUnlock.color);
			w.Tap("track02BTN");
			Assert.True(w.M.inventory[3].items[1].purchased);
			Assert.Equal(0, (int)w.M.credits);
			w.M.level[1] = 2;	// shown level 3, track 3 wants 4
			// One level short: the popup appears, and cancelling it buys nothing.
			w.Tap("track03BTN");
			Assert.True(w.Visible("notEnoughCredits_cancel"));
			w.Tap("notEnoughCredits_cancel");
			Assert.False(w.Visible("notEnoughCredits_cancel"));
			Assert.False(w.M.inventory[3].items[2].purchased);
			// Raising level[1] to 3 meets the requirement; the tap frees track 3 without the popup
			// and credits stay at 0.
			w.M.level[1] = 3;
			w.Tap("track03BTN");
			Assert.False(w.Visible("notEnoughCredits_cancel"));
			Assert.True(w.M.inventory[3].items[2].purchased);
			Assert.Equal(0, (int)w.M.credits);
		}
	}

	// Job 6: garage: categories, stage preview (description, stat bars), confirm popup, buy, credits.
	[Fact]
	public void UpgradeGaragePreviewConfirmAndBuy()
	{
		// 1000 credits: engine stage 1 costs 300, leaving the 700 later shown on both the garage
		// and the main menu credit labels.
		using (var w = new World(null, new { credits = 1000 }))
		{
			w.Tap("upgradesMenu.Open");
			Assert.Equal("ENGINE STAGE 0", w.Label("nameTitle"));
			Assert.Equal("OWNED 0", w.Label("stage0Owned"));
			Assert.Equal("300", w.Label("stage1Credits"));
			w.Tap("level1BTN");
			Assert.Equal("STREET V8", w.Label("nameContent"));
			// Previewing stage 1 colours the first power bar with the improvement colour; after
			// the purchase it takes the active colour.
			Assert.Equal(w.UI.statbar_improvement, w.UI.statbar_power[0].color);
			w.Tap("buyBTN");
			Assert.Equal("UPGRADE YOUR DRAGSTER", w.Label("confirmationLine0"));
			Assert.Equal("BUY ENGINE STREET V8?", w.Label("confirmationLine1"));
			Assert.Equal("300", w.Label("confirmationLine2"));
			w.Tap("confirmationBuy");
			w.Frame();	// buyBTN refreshes the buttons a frame after the purchase
			Assert.False(w.Visible("confirmationBuy"));
			Assert.True(w.M.inventory[0].items[1].purchased);
			Assert.Equal("700", w.Label("creditLabel2"));
			Assert.Equal("OWNED 1", w.Label("stage1Owned"));
			Assert.Equal(w.UI.statbar_active, w.UI.statbar_power[0].color);
			w.Tap("chassisBTN");
			Assert.Equal("600", w.Label("stage2Credits"));
			Assert.Equal("2600", w.Label("stage5Credits"));
			w.Tap("tireBTN");
			Assert.Equal("TIRES STAGE 0", w.Label("nameTitle"));
			// Viewing tire stage 5 only previews it: after closing, tire_stage is still 0 while
			// engine_stage is 1 from the purchase.
			w.Tap("level5BTN");
			Assert.Equal("TIRES STAGE 5", w.Label("nameTitle"));
			w.Tap("upgradesMenu.Close");
			Assert.True(w.Visible("raceBTN"));
			Assert.Equal(0, w.M.player.tire_stage);
			Assert.Equal(1, w.M.player.engine_stage);
			Assert.Equal("700", w.Label("creditLabel0"));
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Rule: buyBTN/makePurchase: next substage, again after a cancel, unaffordable not confirmable, no rebuy, stage 10 maxed, owned never charged.
	[Fact]
	public void UpgradeAndSubstagePurchaseRules()
	{
		// The second prefs set gives 3700 credits, fitted engine stage 5 and tire stage 10 with
		// tire substage 5; the first marks helmet 10 and several engine and tire items owned.
		var plain = World.P("helmet10", 1, "inventory_engine05", 1, "inventory_tire05", 1, "inventory_tire06", 1, "inventory_tire07", 1,
			"inventory_tire08", 1, "inventory_tire09", 1, "inventory_tire10", 1);
		var obscured = World.P("credits", 3700, "player engine_stage", 5, "player tire_stage", 10, "player tire5_substage", 5);
		using (var w = new World(plain, obscured))
		{
			w.Tap("upgradesMenu.Open");	// opens on the fitted engine stage 5
			w.Tap("buyBTN");
			Assert.Equal("BUY ENGINE BLOWN HEMI II?", w.Label("confirmationLine1"));
			Assert.Equal("3600", w.Label("confirmationLine2"));
			w.Tap("confirmationBuy");
			w.Frame();
			Assert.True(w.M.inventory[0].items[6].purchased);
			Assert.Equal(100, (int)w.M.credits);
			Assert.Equal("OWNED 6", w.Label("stage5Owned"));
			// 3700 − 3600 leaves 100, far short of the 4200 asked for the next substage, so that
			// offer shows only Cancel and a red price.
			Assert.Equal("4200", w.Label("stage5Credits"));
			w.Tap("buyBTN");
			Assert.Equal("BUY ENGINE BLOWN HEMI III?", w.Label("confirmationLine1"));
			Assert.True(w.Visible("confirmationCancel"));
			Assert.False(w.Visible("confirmationBuy"));
			Assert.Equal(Color.red, w.UI.confirmation_textline[2].color);
			w.Tap("confirmationCancel");
			Assert.False(w.M.inventory[0].items[7].purchased);
			w.Tap("buyBTN");	// a cancel keeps the viewed substage, so the same one is offered again
			Assert.Equal("BUY ENGINE BLOWN HEMI III?", w.Label("confirmationLine1"));
			w.Tap("confirmationCancel");

			// Stage 0 and the fully owned tire stage (OWNED 10) offer nothing to buy, so no
			// confirm popup opens.
			w.Tap("level0BTN");
			w.Tap("buyBTN");
			Assert.False(w.Visible("confirmationCancel"));
			w.Tap("tireBTN");
			Assert.Equal("OWNED 10", w.Label("stage5Owned"));
			w.Tap("buyBTN");
			Assert.False(w.Visible("confirmationCancel"));

			w.M.buyHelmet(10);	// owned already and affordable (100): not charged again
			w.Frame();
			Assert.Equal(100, (int)w.M.credits);
			Assert.False(w.Visible("notEnoughCredits_cancel"));
		}
	}

	// Job 7: blueprinting bought on the race info panel through the confirm popup, used up at the green.
	[Fact]
	public void BlueprintingBoughtBeforeRaceIsUsedUpAtGreen()
	{
		// 1000 − 150 for blueprinting leaves 850, and the glow sprite marks it bought. Reaching
		// the green clears the flag while enginePower keeps the blueprinted value, compared to
		// three decimal places.
		using (var w = new World(null, new { credits = 1000 }))
		{
			w.OpenRace();
			w.Tap("blueprintBTN");
			Assert.Equal("ENGINE BLUEPRINTING", w.Label("confirmationLine0"));
			Assert.Equal("150", w.Label("confirmationLine2"));
			w.Tap("confirmationBuy");
			Assert.True(w.M.blueprintingPurchased[0]);
			Assert.Equal(850, (int)w.M.credits);
			Assert.Equal("v2 blueprint button glow", w.UI.blueprintingSprite.spriteName);
			w.StageToGreen();
			Assert.False(w.M.blueprintingPurchased[0]);
			Assert.Equal(BlueprintPower(w), w.M.player.controller.enginePower, 3);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Rule: blueprint power while bought is getBlueprintingPower; cancel buys nothing; no second sale.
	[Fact]
	public void BlueprintingPowerCancelAndNoSecondSale()
	{
		using (var w = new World(null, new { credits = 1000 }))
		{
			w.OpenRace();
			// Engine power before any purchase, used to check that blueprinting raises it.
			float normal = w.M.player.controller.enginePower;
			w.Tap("blueprintBTN");
			w.Tap("confirmationCancel");
			Assert.False(w.M.blueprintingPurchased[0]);
			Assert.Equal(1000, (int)w.M.credits);
			w.Tap("blueprintBTN");
			w.Tap("confirmationBuy");
			Assert.Equal(BlueprintPower(w), w.M.player.controller.enginePower, 3);
			Assert.True(BlueprintPower(w) > normal);
			// Once bought, the button offers no second sale: no Buy in the popup, and credits stay
			// at 850.
			w.Tap("blueprintBTN");
			Assert.False(w.Visible("confirmationBuy"));
			Assert.Equal(850, (int)w.M.credits);
		}
	}

	// Job 8: paint shop: browse, buy, back keeps the bought livery, an unowned one reverts.
	[Fact]
	public void PaintShopBrowseBuyAndRevertOnBack()
	{
		using (var w = new World(null, new { credits = 5000 }))
		{
			w.Tap("storeBTN");
			w.Tap("OnPaintBtn");
			Assert.Equal("OWNED", w.Label("liveryPriceOwned"));
			// Two steps on from the owned starting livery reach the slot priced 500, described
			// PAINT JOB 00 and stored as inventory[4].items[0]; 5000 − 500 leaves 4500.
			w.Tap("liveryNextBTN");
			w.Tap("liveryNextBTN");
			w.Wait(0.1f);
			Assert.Equal("500", w.Label("liveryPriceCredits"));
			Assert.Equal("PAINT JOB 00", w.Label("liveryDescription"));
			w.Tap("buyLiveryBTN");
			Assert.True(w.M.inventory[4].items[0].purchased);
			Assert.Equal(4500, (int)w.M.credits);
			Assert.False(w.Visible("buyLiveryBTN"));
			w.Tap("PaintMenu.OnBackBtn");
			Assert.Equal(0, w.M.getLiveryID());
			w.Tap("OnPaintBtn");
			// One more step shows an unowned slot priced 600; leaving through back reverts to
			// livery ID 0, and the player's livery equals the store's selection index.
			w.Tap("liveryNextBTN");
			w.Wait(0.1f);
			Assert.Equal("600", w.Label("liveryPriceCredits"));
			w.Tap("PaintMenu.OnBackBtn");
			Assert.True(w.Visible("OnPaintBtn"));
			Assert.Equal(0, w.M.getLiveryID());
			Assert.Equal(w.M.player.livery, w.UI.liverySel);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 9: helmets: browse, buy, an unowned helmet reverts on close.
	[Fact]
	public void HelmetsBrowseBuyAndRevertOnClose()
	{
		using (var w = new World(null, new { credits = 1000 }))
		{
			w.Tap("storeBTN");
			w.Tap("OnHelmetsBtn");
			Assert.Equal("OWNED", w.Label("helmetPriceOwned"));
			w.Tap("helmetNextBTN");
			Assert.Equal("150", w.Label("helmetPriceCredits"));
			// 1000 − 150 leaves 850 and helmet 1 becomes the player's; browsing on to the 200
			// helmet and closing keeps helmet 1 and its 01 sprite.
			w.Tap("buyHelmetBTN");
			Assert.Equal(1, w.M.player.helmetID);
			Assert.Equal(850, (int)w.M.credits);
			Assert.Equal("OWNED", w.Label("helmetPriceOwned"));
			Assert.False(w.Visible("buyHelmetBTN"));
			w.Tap("helmetNextBTN");
			Assert.Equal("200", w.Label("helmetPriceCredits"));
			w.Tap("helmetsMenu.OnBackBtn");
			Assert.True(w.Visible("OnHelmetsBtn"));
			Assert.Equal(1, w.M.player.helmetID);
			Assert.Equal("01", w.UI.helmetStoreMenu.spriteName);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Rule: revert on leaving: an unowned helmet is not kept; a bought livery survives browsing past it.
	[Fact]
	public void LiveryAndHelmetRevertToOwned()
	{
		using (var w = new World(null, new { credits = 5000 }))
		{
			w.Tap("storeBTN");
			w.Tap("OnHelmetsBtn");
			// Helmet 1 is only browsed, not bought, so closing restores helmet 0 and sprite 00.
			w.Tap("helmetNextBTN");
			w.Tap("helmetsMenu.OnBackBtn");
			Assert.Equal(0, w.M.player.helmetID);
			Assert.Equal("00", w.UI.helmetStoreMenu.spriteName);

			w.Tap("OnPaintBtn");
			w.Tap("liveryNextBTN");
			w.Tap("liveryNextBTN");
			// Buys store slot 2, then browses to slot 3; back restores slot 2, whose livery ID is
			// 0, as in the paint shop test.
			w.Tap("buyLiveryBTN");
			w.Tap("liveryNextBTN");
			w.Tap("PaintMenu.OnBackBtn");
			Assert.Equal(2, w.M.player.livery);
			Assert.Equal(0, w.M.getLiveryID());
		}
	}

	// Rule: paint shop browsing steps on from the saved livery's store slot.
	[Fact]
	public void LiveryBrowsingStartsAtTheSavedSlot()
	{
		// A saved livery of 2 makes one step on land on slot 3 rather than counting from the first
		// slot.
		using (var w = new World(World.P("livery00", 1, "first run", 1), World.P("player livery", 2)))
		{
			w.Tap("storeBTN");
			w.Tap("OnPaintBtn");
			w.Tap("liveryNextBTN");
			Assert.Equal(3, w.UI.liverySel);
		}
	}

	// Job 10: buy credits: store prices shown; the unpaid answer shows the purchase cancelled, credits unchanged.
	[Fact]
	public void BuyCreditsShowsPricesAndUnpaidPurchaseIsCancelled()
	{
		using (var w = new World(null, new { credits = 100 }))
		{
			w.Tap("dollarBTN");
			Assert.Equal("1,000 CREDITS", w.Label("IAPname0"));
			Assert.Equal("$0.99", w.Label("IAPprice0"));
			Assert.Equal("$9.99", w.Label("IAPprice3"));
			Assert.Equal("$4.99", w.Label("IAPprice4"));
			// The store's answer arrives a frame later; without PayForTests it is unpaid, so the
			// failure message shows and the 100 credits stay.
			w.Tap("onItem00");
			w.Frame();
			Assert.Contains("Store: Purchase credits_tier1 -> unpaid", w.Log);
			Assert.Equal("YOUR PAYMENT WAS CANCELLED BEFORE IT WAS COMPLETED.", w.Label("processingMessage"));
			Assert.Equal("PAYMENT FAILED", w.Label("failedLabel"));
			Assert.Equal(100, (int)w.M.credits);
			w.Tap("OnCloseBtn");
			Assert.Null(w.Label("processingMessage"));
			// Unlock everything follows the same unpaid path: payment failed, flag still false.
			w.Tap("OnUnlockEverythingBtn");
			w.Frame();
			Assert.Equal("PAYMENT FAILED", w.Label("failedLabel"));
			Assert.False(w.M.EverythingUnlockedPurchased);
			w.Tap("OnCloseBtn");
			w.Tap("buyCashMenu.OnBackBtn");
			Assert.Equal("100", w.Label("creditLabel0"));
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Rule: only a paid answer (PayForTests) adds a pack's credits; paid unlock everything owns all items.
	[Fact]
	public void PaidPurchasesAddCreditsOrUnlockEverything()
	{
		using (var w = new World(null, new { credits = 100 }))
		{
			try
			{
				// PayForTests is static, so it is reset in finally whatever the asserts do; left
				// true, later purchase tests would get paid answers.
				BillingStore.PayForTests = true;
				w.Tap("dollarBTN");
				w.Tap("onItem01");
				w.Frame();
				// The second pack adds 3500: 100 + 3500 = 3600, and no failure message is left
				// open.
				Assert.Equal(3600, (int)w.M.credits);
				Assert.Null(w.Label("processingMessage"));
				w.Tap("OnUnlockEverythingBtn");
				w.Frame();
				Assert.True(w.M.EverythingUnlockedPurchased);
				// Unlock everything marks items owned across inventories, checked here on track 4
				// and engine item 10; its price label then reads PURCHASED and its button is
				// hidden.
				Assert.True(w.M.inventory[3].items[3].purchased && w.M.inventory[0].items[10].purchased);
				Assert.Equal("PURCHASED", w.Label("IAPprice4"));
				Assert.False(w.Visible("OnUnlockEverythingBtn"));
			}
			finally { BillingStore.PayForTests = false; }
		}
	}

	// Job 11: options: Play Games, tutorial, sound, tilt checkboxes and sensitivity, kept in prefs.
	[Fact]
	public void OptionsCheckboxesAndSensitivityAreKept()
	{
		using (var w = new World())
		{
			w.Tap("optionsBTN");
			// All four boxes start checked on a fresh prefs file; one tap each unchecks them.
			string[] boxes = { "gamecenterCHECKBOX", "helpCHECKBOX", "soundCHECKBOX", "OnTiltSteeringCheckbox" };
			foreach (string b in boxes) Assert.Equal("CHECKED", w.Label(b + ".checked"));
			Assert.Equal("100%", w.Label("sensitivityLabel"));
			foreach (string b in boxes) w.Tap(b);
			foreach (string b in boxes) Assert.Null(w.Label(b + ".checked"));
			// Sensitivity moves in 1% steps from 100%: +1, +1, −1 gives 101%, read back as 1.01.
			w.Tap("OnSensitivityPlus");
			w.Tap("OnSensitivityPlus");
			w.Tap("OnSensitivityMinus");
			Assert.Equal("101%", w.Label("sensitivityLabel"));
			Assert.False(w.M.gamecenter_active || w.M.tutorial || w.M.soundOption || w.M.tiltSteering);
			Assert.Equal(0f, AudioListener.volume);
			w.Tap("optionsMenu.OnBackBtn");
			Assert.True(w.Visible("raceBTN"));
			Assert.Equal(0, Engine.ErrorCount);
			// A new World on the same prefs file must read the options back; the tutorial flag is
			// not checked after the reload.
			using (var next = new World(prefsPath: w.PrefsPath))
			{
				Assert.False(next.M.gamecenter_active || next.M.soundOption || next.M.tiltSteering);
				Assert.Equal(0f, AudioListener.volume);
				Assert.Equal(1.01f, next.M.SteeringSensitivity, 3);
			}
		}
	}

	// Job 12: the leaderboards button shows the boards when signed in, else signs in.
	[Fact]
	public void LeaderboardsShowBoardsWhenSignedInElseSignIn()
	{
		using (var w = new World(null, new { credits = 1234 }))
		{
			GameServices.Submit();	// the scores a race sends
			w.Tap("leaderboardBTN");
			// Takes the last showLeaderboards line of the log, the one this tap wrote, which must
			// carry the 1234 credits score.
			string boards = w.Log.Split('\n').Last(l => l.Contains("showLeaderboards"));
			Assert.Contains("LEADERBOARD_ID_CREDITS 1234", boards);
			PlayGameServices.ResetForTests();	// signed out
			// Split(...).Length is one more than the number of occurrences, so comparing lengths
			// before and after the tap counts new entries: no new showLeaderboards, exactly one
			// new authenticate.
			int shown = w.Log.Split("showLeaderboards").Length, logins = w.Log.Split("PlayGames: authenticate").Length;
			w.Tap("leaderboardBTN");
			w.Frame();
			Assert.Equal(shown, w.Log.Split("showLeaderboards").Length);
			Assert.Equal(logins + 1, w.Log.Split("PlayGames: authenticate").Length);
			Assert.True(PlayGameServices.isSignedIn());
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 15: Escape on the main menu opens the quit popup; no closes it, yes quits.
	[Fact]
	public void EscapeOpensQuitPopupNoClosesYesQuits()
	{
		using (var w = new World())
		{
			// Escape on the main menu opens the quit popup; No closes it without requesting a
			// quit, and a second Escape then Yes sets Engine.QuitRequested.
			w.Key(KeyCode.Escape);
			Assert.Equal("QUIT THE GAME?", w.Label("quitLabel"));
			w.Tap("OnNoBtn");
			Assert.Null(w.Label("quitLabel"));
			Assert.False(Engine.QuitRequested);
			w.Key(KeyCode.Escape);
			w.Tap("OnYesBtn");
			Assert.True(Engine.QuitRequested);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}

	// Job 17: progress written by one run (track bought, lane chosen) is read by the next.
	[Fact]
	public void ProgressIsReadByTheNextRun()
	{
		// 3000 − 2500 for track 2 leaves 500; the left lane is read back as lane 1, where a fresh
		// file gives 2.
		using (var w = new World(null, new { credits = 3000 }))
		{
			w.Tap("raceBTN");
			w.Tap("track02BTN");
			w.Tap("leftLaneBTN");
			w.Tap("backBTN");
			Assert.Equal(0, Engine.ErrorCount);
			using (var next = new World(prefsPath: w.PrefsPath))
			{
				Assert.Equal("500", next.Label("creditLabel0"));
				Assert.True(next.M.inventory[3].items[1].purchased);
				Assert.Equal(1, next.M.player.lane);
				Assert.False(next.M.firstRun);
				Assert.True(next.M.tiltSteering && next.M.soundOption);	// saved as on, read as on
				Assert.Equal(0, Engine.ErrorCount);
			}
		}
	}

	// Rule: prefs save/load round trip of every kind of value, inverted tilt/sound keys, fresh-file defaults.
	[Fact]
	public void PrefsRoundTripAndFreshDefaults()
	{
		using (var w = new World())
		{
			var m = w.M;
			Assert.Equal(1f, m.SteeringSensitivity);
			// Fresh-file defaults: sensitivity 1, sound, tilt, first run and Play Games on, lane
			// 2, every round 1, no credits.
			Assert.True(m.soundOption && m.tiltSteering && m.firstRun && m.gamecenter_active);
			Assert.Equal(2, m.player.lane);
			Assert.Equal(new[] { 1, 1, 1, 1 }, m.round);
			Assert.Equal(0, (int)m.credits);

			m.credits = 4321; m.player.helmetID = 4; m.inventory[5].items[4].purchased = true;
			m.EverythingUnlockedPurchased = true; m.fallbackPlayername = "ZED"; m.player.bestET = 7.25f;
			m.raceCount = 9; m.level[1] = 4; m.round[2] = 3; m.player.lane = 1;
			m.tiltSteering = false; m.soundOption = false; m.SteeringSensitivity = 1.3f;
			m.inventory[4].items[5].purchased = true; m.blueprintingPurchased[2] = true;
			// savePrefs writes everything set above; the second World reads it back, including
			// tilt and sound saved as off.
			m.savePrefs();
			using (var next = new World(prefsPath: w.PrefsPath))
			{
				var n = next.M;
				Assert.Equal(4321, (int)n.credits);
				Assert.Equal(4, n.player.helmetID);
				Assert.True(n.inventory[5].items[4].purchased && n.inventory[4].items[5].purchased && n.blueprintingPurchased[2]);
				Assert.True(n.EverythingUnlockedPurchased);
				Assert.Equal("ZED", n.fallbackPlayername);
				Assert.Equal(7.25f, n.player.bestET);
				Assert.Equal(9, n.raceCount);
				Assert.Equal(4, n.level[1]);
				Assert.Equal(3, n.round[2]);
				Assert.Equal(1, n.player.lane);
				// firstRun reads false on the second load although this test never sets it.
				Assert.False(n.tiltSteering || n.soundOption || n.firstRun);
				Assert.Equal(1.3f, n.SteeringSensitivity, 4);
			}
		}
	}

	// Job 18: UI scale by screen shape; quality level from prefs, else 3.
	[Fact]
	public void DeviceScaleByScreenShapeAndQualityLevel()
	{
		// Device keeps the screen type in a private static field; it is set to ScreenType.none
		// before each resolution change so the next World sees the new screen shape.
		FieldInfo cache = typeof(Device).GetField("cachedScreenType", BindingFlags.NonPublic | BindingFlags.Static);
		try
		{
			cache.SetValue(null, ScreenType.none);
			// 1024×768 (ratio about 1.33) gives a UI scale of 0.8, and the qualityLevel pref of 1
			// is applied.
			Screen.SetResolution(1024, 768, false);
			using (var w = new World(new { qualityLevel = 1 }))
			{
				Assert.Equal(0.8f, w.UI.transform.localScale.x, 3);
				Assert.Equal(1, QualitySettings.GetQualityLevel());
			}
			cache.SetValue(null, ScreenType.none);
			// 960×640 (ratio 1.5) gives 0.9; with no qualityLevel pref the level is 3.
			Screen.SetResolution(960, 640, false);
			using (var w = new World())
			{
				Assert.Equal(0.9f, w.UI.transform.localScale.x, 3);
				Assert.Equal(3, QualitySettings.GetQualityLevel());
			}
		}
		finally
		{
			// Restores 1280×720 and clears the cache so later Worlds do not keep the test screens.
			Screen.SetResolution(1280, 720, false);
			cache.SetValue(null, ScreenType.none);
		}
		// Back at 1280×720 (ratio about 1.78) the scale is 1.
		using (var w = new World())
		{
			Assert.Equal(1f, w.UI.transform.localScale.x, 3);
			Assert.Equal(0, Engine.ErrorCount);
		}
	}
}
