/*
 * Tests game rules by calling methods and setting fields directly rather than playing. It covers
 * star and gold awards, survival gold per map and aim mode, ammo use, life prices and gold text,
 * enemy kind choice, late item bags, spawner pacing and the saved value cipher. Private spawner
 * fields are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    /// <summary>
    /// Launches adventure rank 1 for "ClickCircle" and survival for any other mode, then returns
    /// the level GUI.
    /// </summary>
    EZGUIControler StartLevel(string mode)
    {
        Launch();
        Do("send MenuControl " + mode, mode == "ClickCircle" ? "send MapSelect TapRank1" : "send MapSelect StartSurvival");
        return Find<EZGUIControler>();
    }

    [Fact]
    public void StarsAndGoldFollowLivesLostAndTime()
    {
        var gui = StartLevel("ClickCircle");
        var player = Find<PlayerCollision>();
        var star = gui.thisStar;
        player.playerLife = 2;
        gui.CaculateGoldHonor();
        // Losing one life gives star 2 and 55 gold.
        Assert.Equal(("2", 55), (star.StateName, MenuControl.playerTotalGold));
        // At 86 seconds the star drops to 1 and 50 more gold is added to the running total, giving
        // 105.
        Time.timeSinceLevelLoad = 86;
        gui.CaculateGoldHonor();
        Assert.Equal(("1", 55 + 50), (star.StateName, MenuControl.playerTotalGold));
        Time.timeSinceLevelLoad = 1;
        player.playerLife = 0;
        gui.CaculateGoldHonor();
        // With no lives left the star stays at 1 even early in the level.
        Assert.Equal("1", star.StateName);
    }

    [Theory]
    [InlineData(2, true, 120 + 65)]
    [InlineData(3, false, 140 + 60)]
    [InlineData(0, true, 120 + 65)]
    public void SurvivalGoldDependsOnMapAndAutoAim(int map, bool autoAim, int gold)
    {
        var gui = StartLevel("ClickSurvival");
        MapSelect.mapID = map;
        MapSelect.isAutoAim = autoAim;
        Find<PlayerCollision>().score = 100;
        gui.thisWave = 5;
        gui.StartCoroutine(gui.showDead());
        Do("wait 2.1");
        Assert.Equal(" " + gold, gui.thisGold.Text);
        Assert.Equal(gold, MenuControl.playerTotalGold);
    }

    [Fact]
    public void EachRoundUsesAmmoAndFallsBackToTheBasicBullet()
    {
        var gui = StartLevel("ClickCircle");
        MenuControl.currentBBID = 4;
        MenuControl.currentGreenNum = 2;
        gui.FreshBasicBullet();
        // Each call uses one round of the chosen bullet and stores the rest under "lszd"; at zero
        // it falls back to bullet 0, stored under "jbzd".
        Assert.Equal((4, 1), (MenuControl.currentBBID, MenuControl.currentGreenNum));
        Assert.Equal("1", Stored("lszd"));
        gui.FreshBasicBullet();
        Assert.Equal((0, 0), (MenuControl.currentBBID, MenuControl.currentGreenNum));
        Assert.Equal("0", Stored("lszd"));
        Assert.Equal("0", Stored("jbzd"));
    }

    [Fact]
    public void LifePricesAndGoldTextFollowTheirTables()
    {
        var map = new GameObject("rules").AddComponent<MapSelect>();
        int[] prices = { 300, 900, 2500, 8000, 24000, 16777216, 300 };
        for (int lives = 3; lives <= 9; lives++)
        {
            MenuControl.MaxLifeNum = lives;
            // Prices are indexed by lives minus 3, so 3 lives cost 300 and so do 9.
            Assert.Equal(prices[lives - 3], map.BloodPrice());
        }
        // Below 1000 no separator is added.
        Assert.Equal("999", map.switchGold(999));
    }

    [Fact]
    public void NoEnemyKindButBlueComesTwiceInARow()
    {
        StartLevel("ClickSurvival");
        var pawner = Find<enemyPawner>();
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // Nine weights are injected, and currentEnemyID is read back after each draw.
        typeof(enemyPawner).GetField("pro", flags).SetValue(pawner, new float[] { 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.1f, 0.2f });
        var current = typeof(enemyPawner).GetField("currentEnemyID", flags);
        int last = -1, others = 0;
        for (int i = 0; i < 400; i++)
        {
            pawner.ChangeEnemyKind();
            int kind = (int)current.GetValue(pawner);
            // Kind 0 may repeat but any other kind must differ from the last, and more than 100 of
            // the 400 draws must be nonzero.
            Assert.True(kind == 0 || kind != last);
            if (kind != 0) others++;
            last = kind;
        }
        Assert.True(others > 100);
    }

    [Fact]
    public void ItemsAfterFiftySecondsAreTheLateBags()
    {
        StartLevel("ClickCircle");
        var bags = new HashSet<string>();
        for (int i = 1; i < 40; i++)
        {
            // Times run from 99 to 2227 seconds, all past 50, with one frame each, collecting
            // every item name seen.
            Time.timeSinceLevelLoad = 43 + 56 * i;
            Host.Frame();
            bags.UnionWith(Host.SceneObjects().Where(g => g.tag == "weaponItem" || g.tag == "paodanItem").Select(g => g.name));
        }
        Assert.Contains("greenBullet(Clone)", bags);
        Assert.DoesNotContain("waveBullet(Clone)", bags);
    }

    [Fact]
    public void SpawnersChargeWhatTheySpawnKeepTheirPaceAndTheirTables()
    {
        StartLevel("ClickCircle");
        var player = Find<PlayerCollision>();
        var seen = new HashSet<GameObject>();
        // seen.Add counts each enemy only on first sighting; the first call just records those
        // already present.
        int Spawned() => Host.SceneObjects().Count(g => g.tag == "enemys" && g.name != "Towers" && seen.Add(g));
        Spawned();
        // With currentBlueNumber at 24 nothing spawns for 6 seconds; at 0 exactly one appears
        // within a second.
        player.currentBlueNumber = 24;
        Do("wait 6");
        Assert.Equal(0, Spawned());
        player.currentBlueNumber = 0;
        Do("wait 1");
        Assert.Equal(1, Spawned());

        player.totalScore = 26;
        for (float t = 0; t < 12; t += Host.FrameStep)
        {
            int charged = player.totalScore;
            Host.Frame();
            // Every frame, a spawn must happen exactly when totalScore rose.
            Assert.Equal(player.totalScore > charged, Spawned() > 0);
        }

        Saved(("cjxi", "1555555000"));
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapMapNew", "send MapSelect TapRank3");
        var pawner = Find<enemyPawner0>();
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        // On the new map's rank 3 the pawner's proC and pro must be the same array instance.
        Assert.Same(typeof(enemyPawner0).GetField("proC", flags).GetValue(pawner), typeof(enemyPawner0).GetField("pro", flags).GetValue(pawner));
    }

    [Fact]
    public void SavedValuesRoundTripAndAnythingElseIsNotAvailable()
    {
        var text = code.Encrypt("1555555503");
        // The cipher must hide the plaintext and round-trip it.
        Assert.DoesNotContain("1555555503", text);
        Assert.Equal("1555555503", code.Decrypt(text));
        Assert.Equal("N/A", code.Decrypt(""));
        Assert.Equal("N/A", code.Decrypt("1555555503"));
        var bytes = Convert.FromBase64String(text);
        bytes[bytes.Length - 1] ^= 1;
        // Altered input, here with the last decoded byte flipped, decrypts to "N/A", as do empty
        // and unencrypted input.
        Assert.Equal("N/A", code.Decrypt(Convert.ToBase64String(bytes)));
    }
}
