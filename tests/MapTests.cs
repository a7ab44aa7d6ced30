/*
 * Checks the map and shop screens. It covers how saved progress shows on rank buttons and record
 * labels, which maps and ranks open, and how unlocking and buying act with and without a reported
 * payment. It also checks what the shop shows and saves. Rank reads a rank button's toggle state
 * under a given set. X reads an object's world x, telling whether a dialog or panel is shown at 0
 * or moved off to 100.
 */
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    static UIStateToggleBtn Rank(string set, int rank) => GameObject.Find("/" + set + "/rank" + rank).GetComponent<UIStateToggleBtn>();
    static float X(string path) => GameObject.Find(path).transform.position.x;

    [Fact]
    public void MapShowsSavedRanksAndLocksAndLoadsOpenRanks()
    {
        Saved(("cjyi", "1555555321"), ("zgyi", "77"), ("zhyi", "6"));
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapMap1");
        // With "cjyi" saved as shown, map 1's first four ranks read states 1, 2, 3 and 5; rank 3
        // shows its number, rank 4 only a space.
        Assert.Equal(new[] { "1", "2", "3", "5" }, new[] { Rank("ranks1", 1).StateName, Rank("ranks1", 2).StateName, Rank("ranks1", 3).StateName, Rank("ranks1", 4).StateName });
        Assert.Equal("3", Rank("ranks1", 3).Text);
        Assert.Equal(" ", Rank("ranks1", 4).Text);
        Assert.Equal(" 77", Text("/MapSelect/highestScore"));
        Assert.Equal(" 6", Text("/MapSelect/finalWave"));

        Do("send MapSelect TapMap2");
        // Map 2 is locked: the lock button replaces the start button and the unlock dialog sits at
        // x 0.
        Assert.NotNull(GameObject.Find("/MapSelect/suoButton"));
        Assert.Null(GameObject.Find("/MapSelect/startButton"));
        Assert.Equal(0, X("dialogDown"));

        // Rank 4 stays locked, so the scene remains the map; rank 3 loads level1 and records rank
        // 3.
        Do("send MapSelect LaterUnlock", "send MapSelect TapMap1", "send MapSelect TapRank4");
        Assert.Equal("map", Application.loadedLevelName);
        Do("tap autoAim");
        Assert.True(MapSelect.isAutoAim);
        Do("send MapSelect TapRank3");
        Assert.Equal("level1", Application.loadedLevelName);
        Assert.Equal(3, MapSelect.currentRank);
    }

    [Fact]
    public void PayingUnlocksOnlyWhenTheServiceSaysPaid()
    {
        Launch();
        Do("send MenuControl ClickSurvival", "send MapSelect TapMap2", "send MapSelect StartSurvival", "send MapSelect YesUnlock",
            "send Egame DoEgame 2", "send MapSelect paymentCallback 1", "send MapSelect AddGold 5000");
        // Unpaid, unlocking and the payment and gold messages change nothing. The scene stays on
        // the map with the dialog back at 100, max level 1 and no gold, and the log notes that no
        // Egame button calls DoEgame.
        Assert.Equal("map", Application.loadedLevelName);
        Assert.Equal(100, X("dialogDown"));
        Assert.Equal(1, MenuControl.currentMaxLevel);
        Assert.Equal(0, MenuControl.playerTotalGold);
        Assert.Contains("no button of Egame calls DoEgame", log);
        Do("tap /shop/shopList/item1", "send MapSelect ShowDialog");
        Assert.Equal(0, X("dialogCanBuy"));
        // Unpaid buying closes the buy dialog but leaves ammo at 0.
        Do("send MapSelect YesBUY");
        Assert.Equal(100, X("dialogCanBuy"));
        Assert.Equal(0, MenuControl.currentBRNum);

        BillingService.Paid = true;
        // Paid, map 2 opens with its first rank in state 0 and the new values stored. Buying then
        // adds 100000 ammo, saves it under "hlzd" and selects bullet 1.
        Do("send MapSelect TapMap2", "send MapSelect YesUnlock");
        Assert.Equal(2, MenuControl.currentMaxLevel);
        Assert.Equal("0", Rank("ranks2", 1).StateName);
        Assert.Equal("2", Stored("cjs"));
        Assert.Equal("1555555550", Stored("cjer"));
        Do("send MapSelect YesBUY");
        Assert.Equal(100000, MenuControl.currentBRNum);
        Assert.Equal("100000", Stored("hlzd"));
        Assert.Equal(1, MenuControl.currentBBID);
        Do("send MapSelect ShopOut", "send MapSelect StartSurvival");
        Assert.Equal("level2", Application.loadedLevelName);
    }

    [Fact]
    public void ShopShowsGoldAmmoAndOwnedItemsAndSavesTheChoice()
    {
        Saved(("zjb", "1234"), ("hlzd", "12"), ("hyzd", "100000"), ("sdtz", "1"));
        Launch();
        Do("send MenuControl ClickShop");
        // Gold gets a thousands separator, ammo an x prefix, and 100000 shows as "oo".
        Assert.Equal("1,234", Text("/MapSelect/totalGoldTx"));
        Assert.Equal("x12", Text("/MapSelect/BRNumTx"));
        Assert.Equal("oo", Text("/MapSelect/FireNumTx"));
        Assert.Null(GameObject.Find("/shop/bullets/wave"));
        Assert.Equal(UIButton.CONTROL_STATE.DISABLED, GameObject.Find("/shop/shopList/item0").GetComponent<UIListItem>().controlState);
        Assert.Equal(UIButton.CONTROL_STATE.DISABLED, GameObject.Find("/shop/shopList/item2").GetComponent<UIListItem>().controlState);
        Assert.Equal(UIButton.CONTROL_STATE.NORMAL, GameObject.Find("/shop/shopList/item1").GetComponent<UIListItem>().controlState);

        // Tapping fire selects bullet 2 and the suit tap turns the flag from 1 to -1. Both are
        // stored only on ShopOut, which moves the shop to x 100.
        Do("tap /shop/bullets/fire", "tap /shop/suit");
        Assert.Equal(2, MenuControl.currentBBID);
        Assert.Equal(-1, MenuControl.suitFlag);
        Do("send MapSelect ShopOut");
        Assert.Equal("2", Stored("jbzd"));
        Assert.Equal("-1", Stored("sdtz"));
        Assert.Equal(100, X("shop"));
    }
}
