/*
 * Drives the battle scene through BattleScene commands and checks the screen text, scene objects,
 * PlayerPrefs and the calls recorded by AndroidJavaObject. Open clears PlayerPrefs and the call
 * log, applies its key=value commands, then loads the scene, so the prefs are in place before
 * anything wakes. Do runs further commands, each taking one or more frames. Tests run one at a
 * time because the engine, PlayerPrefs and the call log are all static.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens a fresh battle scene from fresh PlayerPrefs and drives it as the example does.
public class BattleTests
{
    GameManager gm;

    void Open(params string[] prefs)
    {
        PlayerPrefs.DeleteAll();
        AndroidJavaObject.calls.Clear();
        Do(prefs);
        gm = BattleScene.Load();
    }

    void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            BattleScene.Run(command);
        }
    }

    /// <summary>
    /// True while the blur effect on the main camera is enabled.
    /// </summary>
    bool Blur => Camera.main.GetComponent<BlurOptimized>().enabled;
    /// <summary>
    /// Only objects active in the hierarchy are counted, so templates under the inactive prefabs
    /// object and destroyed units are left out.
    /// </summary>
    static int Humans => GameObject.FindGameObjectsWithTag("Player").Length;
    static int Orcs => GameObject.FindGameObjectsWithTag("Enemy").Length;
    /// <summary>
    /// Lines are trimmed so that a carriage return from a two-character newline does not spoil the
    /// match.
    /// </summary>
    static void Shows(string line) => Assert.Contains(line, BattleScene.ScreenText().Split('\n').Select(l => l.Trim()));

    [Fact]
    public void CampaignOpensOnItsMission()
    {
        // Mission 0 pays 500 + 100 × 0 gold and allows 5 + 0 troops, hence 500 $ and 0/5.
        Open("missions=1", "currentMission=0");
        Shows("missionText: 任务1：开始");
        Shows("money: 500 $");
        Shows("fieldTroops: 0/5");
        Assert.True(gm.missionPanel.activeSelf && gm.missions[0].activeSelf && gm.terrains[0].activeSelf && Blur);
        Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "8", "12", "13", "0" }.Select(k => PlayerPrefs.GetInt(k)));
        Assert.All(new[] { "VIP", "Levels", "Gift", "Coin", "People" }, k => Assert.Equal(10, PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void LaterMissionsTakeTheSecondTerrainTheDarkOnesAndRussian()
    {
        Open("missions=1", "currentMission=10", "Rus=1");
        Shows("missionText: Миссия 11 : Новые Земли");
        Assert.True(gm.terrains[1].activeSelf && !gm.terrains[0].activeSelf && gm.darkWizard.activeSelf && gm.darkOrc.activeSelf);
    }

    [Fact]
    public void MissionGoldAddsNnOnlyWhenAPurchaseFlagIsNotTen()
    {
        // Mission 1 pays 600; nn's 7 is added while Coin is 3 and left out once Gift and Coin are
        // both 10.
        Open("missions=1", "currentMission=1", "nn=7", "Gift=10", "Coin=3");
        Assert.Equal(607, gm.currentMoney);
        Open("missions=1", "currentMission=1", "nn=7", "Gift=10", "Coin=10");
        Assert.Equal(600, gm.currentMoney);
    }

    [Fact]
    public void SandboxOpensWithTheOrcChoice()
    {
        Open("missions=0");
        Shows("goldOrc: 3500 $");
        Shows("possibleOrcs: 0/45");
        Assert.True(gm.enemySelectPanel.activeSelf && gm.possibleOrcsPanel.activeSelf && !gm.watchadBtngold.activeSelf && !Blur);
    }

    [Fact]
    public void NextAndPrevBrowseTheMissions()
    {
        Open("missions=1", "currentMission=10");
        // Prev from index 10 shows index 9, with 500 + 100 × 9 = 1400 gold and the first terrain;
        // Next returns to index 10 and the second terrain.
        Do("BtnClicked Prev");
        Shows("missionText: 任务10：黑暗萨满");
        Shows("money: 1400 $");
        Assert.True(gm.missions[9].activeSelf && !gm.missions[10].activeSelf && gm.terrains[0].activeSelf);
        Do("BtnClicked Next");
        Shows("missionText: 任务11：新大陆");
        Assert.True(gm.missions[10].activeSelf && gm.terrains[1].activeSelf);
    }

    [Fact]
    public void AMissionPastTheProgressIsLockedUnlessAllLevelsAreBought()
    {
        Open("missions=1", "currentMission=0");
        // Next moves past the saved progress of 0, so play is refused with a message and the panel
        // stays; back on mission 0, play closes it.
        Do("BtnClicked Next", "BtnClicked play");
        Shows("missionText: 请先完成前一个任务！");
        Assert.True(gm.missionPanel.activeSelf);
        Do("BtnClicked Prev", "BtnClicked play");
        Assert.False(gm.missionPanel.activeSelf);

        // With Levels set to 1 before load, the same step to mission 1 plays.
        Open("missions=1", "currentMission=0", "Levels=1");
        Do("BtnClicked Next", "BtnClicked play");
        Assert.Equal("任务2：复仇", gm.missionText.text);
        Assert.False(gm.missionPanel.activeSelf);
    }

    [Fact]
    public void PlayClosesThePanelAndShowsTheAdRewards()
    {
        Open("missions=1", "currentMission=1");
        Do("BtnClicked play");
        Assert.False(gm.missionPanel.activeSelf || gm.tutorPanel.activeSelf || Blur);
        Shows("rewardAdCoins: + 90");
        Shows("rewardAdtroops: + 1");
        Open("missions=1", "currentMission=10");
        Do("BtnClicked play");
        // Mission index 10 opens specialPanel and a note instead of infernaryPanel.
        Assert.True(gm.noteChanges.activeSelf && gm.specialPanel.activeSelf && !gm.infernaryPanel.activeSelf);
    }

    [Fact]
    public void TheTutorialStepsPageByPage()
    {
        Open("missions=1", "currentMission=0");
        Do("BtnClicked play");
        Assert.True(gm.tutorPanel.activeSelf && Blur);
        // Two presses leave only the third page shown; the panel stays through a third press and
        // closes, with the blur, on the fourth.
        Do("BtnClicked tuto", "BtnClicked tuto");
        Assert.Equal(new[] { false, false, true }, gm.tutorials.Select(t => t.activeSelf));
        Do("BtnClicked tuto");
        Assert.True(gm.tutorPanel.activeSelf);
        Do("BtnClicked tuto");
        Assert.False(gm.tutorPanel.activeSelf || Blur);
    }

    [Fact]
    public void ExactlyTheChosenCategoryShows()
    {
        Open("missions=0");
        Do("BtnClicked Siege", "BtnClicked orcCavalry");
        Assert.Equal(new[] { false, false, false, false, true },
            new[] { gm.infernaryPanel, gm.rangedPanel, gm.specialPanel, gm.cavalryPanel, gm.siegePanel }.Select(p => p.activeSelf));
        Assert.Equal(new[] { false, false, false, true, false },
            new[] { gm.infernaryOrc, gm.rangedOrc, gm.speicalOrcs, gm.cavalryOrcs, gm.siegeOrcs }.Select(p => p.activeSelf));
    }

    [Fact]
    public void ALockedTroopAsksForAnAdUntilTheActivityUnlocksIt()
    {
        Open("missions=1", "currentMission=0");
        // Troop 3 is locked, so the tap only asks the activity to unlock it. The activity class
        // never calls back, so the test calls OnTroopsSpawnCallBack itself before placing.
        Do("BtnClicked play", "OnTroopsSpawn 3", "tap 400 100");
        Assert.Contains("UNlook 3", AndroidJavaObject.calls);
        Assert.Equal(0, Humans);
        Do("OnTroopsSpawnCallBack 3", "OnTroopsSpawn 3", "tap 400 100");
        Assert.Equal("troop3(Clone)", GameObject.FindGameObjectWithTag("Player").name);
    }

    [Fact]
    public void ATapPlacesTheChosenTroopOnTheHumanSide()
    {
        Open("missions=1", "currentMission=0");
        // Screen (300, 100) becomes world (300, 100), and the ray falls on the ground below screen
        // y 240. Troop 8 costs 50 + 10 × 8 = 130, so 500 leaves 370; the wait adds a frame before
        // the screen is read.
        Do("OnTroopsSpawn 8", "tap 300 100", "wait 0.01");
        Shows("money: 370 $");
        Shows("fieldTroops: 1/5");
        Vector3 at = GameObject.FindGameObjectWithTag("Player").transform.position;
        Assert.Equal((300f, 100f), (at.x, at.z));
    }

    [Fact]
    public void PlacingIsRefusedOnTheOrcSideWhenGoldIsShortAndAtTheCap()
    {
        Open("missions=1", "currentMission=0");
        // Screen y 300 lies over the orc side, so nothing is placed.
        Do("OnTroopsSpawn 8", "tap 400 300");
        Assert.Equal(0, Humans);
        // Troop 13 costs 180, so the gold goes 500, 320, 140, and the third tap is short.
        Do("OnTroopsSpawn 13", "tap 400 100", "tap 400 100", "tap 400 100");
        Assert.Equal((2, 140), (Humans, gm.currentMoney));

        // With nn 1000 the gold is 1500, enough for eight troops at 130 each, so the troop cap
        // alone stops the eighth tap.
        Open("missions=1", "currentMission=0", "nn=1000", "Gift=1");
        Do("OnTroopsSpawn 8");
        for (int i = 0; i < 8; i++)
        {
            Do("tap 400 100");
        }
        Assert.Equal(7, Humans);
    }

    [Fact]
    public void SandboxOrcsArePaidFromTheOrcGoldAndCapped()
    {
        Open("missions=0");
        // The first orc tap, on the human side, is refused. Orc 2 takes 80 of the orc gold (3500
        // to 3420), and troop 8 takes 130 of the separate troop gold (3500 to 3370).
        Do("OnEnemyTroopsSpawn 2", "tap 400 100", "tap 400 400", "OnTroopsSpawn 8", "tap 300 100", "wait 0.01");
        Assert.Equal(1, Orcs);
        Shows("goldOrc: 3420 $");
        Shows("money: 3370 $");
        Shows("possibleOrcs: 1/45");
        // Orc 0 costs 60, and 44 more would use 2640 of the 3420, so the cap of 45, not the gold,
        // ends the count.
        for (int i = 0; i < 50; i++)
        {
            Do("OnEnemyTroopsSpawn 0", "tap 400 400");
        }
        Assert.Equal(45, Orcs);
    }

    [Fact]
    public void TheBattleBeginsOnlyWithTroopsOnBothSides()
    {
        Open("missions=0");
        Do("BeginBattle");
        Assert.True(gm.addSomeTroopsTxt.activeSelf);
        // The hint hides again within 1.6 seconds, and the battle stays unbegun.
        Do("wait 1.6");
        Assert.False(gm.addSomeTroopsTxt.activeSelf);
        Assert.Equal(GameManager.GameState.BeforePlay, gm.myGameState);

        Open("missions=1", "currentMission=0");
        Do("BtnClicked play", "OnTroopsSpawn 8", "tap 400 100", "BeginBattle");
        Assert.Equal(GameManager.GameState.Playing, gm.myGameState);
        Assert.True(gm.touchpad.activeSelf && gm.pauseBtn.activeSelf && gm.panelGo.activeSelf);
        Assert.All(gm.turnOffUI, go => Assert.False(go.activeSelf));
    }

    [Fact]
    public void UnitsGoForTheNearestFoeAndTheBattleEndsOnce()
    {
        Open("missions=1", "currentMission=5");
        // Mission 5 has orcs at (300, 400) and (350, 400). The troop at (300, 100) heads straight
        // for the nearer one, so x stays 300 while z grows by up to 30 a second.
        Do("BtnClicked play", "OnTroopsSpawn 8", "tap 300 100", "BeginBattle", "wait 1");
        Vector3 at = GameObject.FindGameObjectWithTag("Player").transform.position;
        Assert.True(at.x == 300 && at.z > 110);
        foreach (GameObject orc in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            // Every orc falls in the same frame, yet the game ends once and the activity gets
            // exactly one GameEnd call.
            orc.GetComponent<AI>().health = 0;
        }
        Do("wait 0.1");
        Assert.Equal((GameManager.GameState.GameOver, 0), (gm.myGameState, Orcs));
        Assert.Single(AndroidJavaObject.calls, "GameEnd");
        Assert.Equal(44, PlayerPrefs.GetInt("Diamonds"));
    }

    [Fact]
    public void WinningACampaignMissionUnlocksTheNextAndPays()
    {
        Open("missions=1", "currentMission=0", "Diamonds=5");
        // Two troops against mission 0's single orc win within 20 seconds, and the win saves
        // mission 1 as the progress.
        Do("BtnClicked play", "OnTroopsSpawn 8", "tap 400 100", "tap 300 100", "BeginBattle", "wait 20");
        Assert.True(gm.WinPanel.activeSelf && gm.youEarned.activeSelf);
        Assert.Equal((1, 29), (PlayerPrefs.GetInt("currentMission"), PlayerPrefs.GetInt("Diamonds")));
        Assert.Contains("GameEnd", AndroidJavaObject.calls);
    }

    [Fact]
    public void ASandboxBattleShowsWhoWon()
    {
        Open("missions=0");
        // Two troops beat one orc, then one troop loses to two; either outcome pays 10 diamonds
        // here, and no sandbox ending calls the activity.
        Do("OnTroopsSpawn 8", "tap 400 100", "tap 300 100", "OnEnemyTroopsSpawn 0", "tap 400 400", "BeginBattle", "wait 20");
        Assert.True(gm.BattleOverHumanWon.activeSelf);
        Assert.Equal(10, PlayerPrefs.GetInt("Diamonds"));
        Open("missions=0");
        Do("OnTroopsSpawn 8", "tap 400 100", "OnEnemyTroopsSpawn 0", "tap 400 400", "tap 300 400", "BeginBattle", "wait 20");
        Assert.True(gm.BattleOverOrcsWon.activeSelf);
        Assert.Equal(10, PlayerPrefs.GetInt("Diamonds"));
        Assert.Empty(AndroidJavaObject.calls);
    }

    [Fact]
    public void LosingACampaignMissionPaysTen()
    {
        Open("missions=1", "currentMission=5");
        // One troop against mission 5's two orcs loses, and the progress stays at 5.
        Do("BtnClicked play", "OnTroopsSpawn 8", "tap 400 100", "BeginBattle", "wait 30");
        Assert.True(gm.LosePanel.activeSelf && !gm.WinPanel.activeSelf);
        Assert.Equal((5, 10), (PlayerPrefs.GetInt("currentMission"), PlayerPrefs.GetInt("Diamonds")));
        Assert.Contains("GameEnd", AndroidJavaObject.calls);
    }

    [Fact]
    public void PauseStopsTimeAndResumeUndoesIt()
    {
        Open("missions=1", "currentMission=1");
        AudioSource music = GameObject.Find("music").GetComponent<AudioSource>();
        Do("BtnClicked play", "BtnClicked Pause");
        // Pausing sets the time scale to 0, so frames pass no game time, and it reports Zanting to
        // the activity.
        Assert.True(gm.pausePanel.activeSelf && Blur && !music.isPlaying && Time.timeScale == 0);
        Assert.Contains("Zanting", AndroidJavaObject.calls);
        Do("BtnClicked closePause");
        Assert.False(gm.pausePanel.activeSelf || Blur || !music.isPlaying || Time.timeScale == 0);
    }

    [Fact]
    public void PotionsHealEveryTroopAndHitTheFirstLivingOrc()
    {
        Open("missions=1", "currentMission=5", "Heal=2", "KillOne=1");
        Do("OnTroopsSpawn 8", "tap 400 100");
        AI troop = GameObject.FindGameObjectWithTag("Player").GetComponent<AI>();
        troop.health = 10;
        // Heal restores the hurt troop to its maxhp, and each button spends one potion. The hit
        // orc goes only after the next frame, leaving one of mission 5's two orcs.
        Do("BtnClicked heal", "BtnClicked killone");
        Assert.Equal(troop.maxhp, troop.health);
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Heal"), PlayerPrefs.GetInt("KillOne")));
        Do("wait 0.01");
        Assert.Equal(1, Orcs);
        Open("missions=0", "KillOne=1");
        // With no orc on the field, the kill potion is not spent.
        Do("BtnClicked killone");
        Assert.Equal(1, PlayerPrefs.GetInt("KillOne"));
    }

    [Fact]
    public void PurchaseButtonsOpenPanelsAndAskTheActivityWhichSellsNothing()
    {
        Open("missions=1", "currentMission=0");
        Do("BtnClicked VIP", "BtnClicked DoubleCoin", "BtnClicked AddPel");
        Assert.True(gm.VIPPanel.activeSelf && gm.DoubleGoldCoinPanel.activeSelf && gm.AddPeoPanel.activeSelf);
        // Each purchase method forwards one named call and nothing is granted, so every flag stays
        // at 10; the close methods send nothing.
        Do("TopUpVIP", "DoubleGoldCoin", "AddPeo", "UnlockTheCharacters", "UnlockAllLevels", "DiscountgiftBag",
            "CloseDoubleCoin", "CloseAddPeople");
        Assert.False(gm.VIPPanel.activeSelf || gm.DoubleGoldCoinPanel.activeSelf || gm.AddPeoPanel.activeSelf);
        Assert.Equal(new[] { "TopUpVIP", "DoubleGoldCoin", "AddPeople", "UnlockTheCharacters", "UnlockAllLevels", "Discountgift" },
            AndroidJavaObject.calls);
        Assert.All(new[] { "VIP", "Levels", "Gift", "Coin", "People" }, k => Assert.Equal(10, PlayerPrefs.GetInt(k)));
        // This close reloads the scene, which gives a new GameManager.
        Do("CloseDiscountgiftBagPanel");
        Assert.NotSame(gm, GameManager.instance);

        Open("missions=1", "currentMission=0", "VIP=1");
        // With VIP already set to 1, the VIP panel does not open.
        Do("BtnClicked VIP");
        Assert.False(gm.VIPPanel.activeSelf);
    }

    [Fact]
    public void AWatchedAdRefillsTheGoldOnce()
    {
        Open("missions=1", "currentMission=0");
        // shipin is set to 1 after the tap. The next frame refills the gold to 500 and moves
        // shipin to 2, so the later tap is paid for and the refill does not repeat.
        Do("OnTroopsSpawn 8", "tap 400 100", "shipin=1", "wait 0.01");
        Assert.Equal((500, 2), (gm.currentMoney, PlayerPrefs.GetInt("shipin")));
        Do("tap 400 100", "wait 0.01");
        Assert.Equal(370, gm.currentMoney);
    }

    [Fact]
    public void RestartReloadsTheBattleAndMenuLeavesIt()
    {
        Open("missions=1", "currentMission=0");
        // Restart asks for this scene again, so Run reloads it with no troops. Menu asks for
        // another scene, which ends the run with the loading screen showing.
        Do("OnTroopsSpawn 8", "tap 400 100", "BtnClicked restart");
        Assert.NotSame(gm, GameManager.instance);
        Assert.Equal(0, Humans);
        Assert.False(BattleScene.Run("BtnClicked menu"));
        Assert.True(GameManager.instance.loadingScreen.activeSelf);
    }
}
