/*
 * Checks the start menu. Saved values must load into MenuControl's static fields, and DeleteData
 * must empty the save file so a relaunch falls back to defaults. The menu buttons, help page and
 * escape key must also lead where expected.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MenuReadsSavedProgressAndDeleteDataEmptiesTheSave()
    {
        Saved(("zjb", "1234"), ("sms", "5"), ("cjs", "2"), ("cjer", "1555555510"), ("zgyi", "77"), ("jbzd", "3"));
        Launch();
        Assert.Equal(1234, MenuControl.playerTotalGold);
        Assert.Equal(5, MenuControl.MaxLifeNum);
        Assert.Equal(2, MenuControl.currentMaxLevel);
        Assert.Equal(1555555510, MenuControl.rankLevel2);
        Assert.Equal(77, MenuControl.highestScore1);
        Assert.Equal(3, MenuControl.currentBBID);

        Do("send MenuControl DeleteData");
        // After deletion the save file holds only whitespace, and the next launch reads 3 lives,
        // no gold, max level 1 and default rank values.
        Assert.Empty(File.ReadAllText(save).Trim());
        Launch();
        Assert.Equal(3, MenuControl.MaxLifeNum);
        Assert.Equal(0, MenuControl.playerTotalGold);
        Assert.Equal(1, MenuControl.currentMaxLevel);
        Assert.Equal(1555555550, MenuControl.rankLevel1);
        Assert.Equal(1555555555, MenuControl.rankLevel2);
    }

    [Fact]
    public void MenuButtonsLoadTheMapAndHelpPagesCloseOnEscape()
    {
        Launch();
        Do("send MenuControl ClickSurvival");
        Assert.Equal("map", Application.loadedLevelName);
        Assert.False(MenuControl.isAdventure);
        Do("send MapSelect BackMenu", "send MenuControl ClickShop");
        Assert.True(MenuControl.isShop);
        // The shop counts as open at x 0 and closed at x 100.
        Assert.Equal(0, GameObject.Find("shop").transform.position.x);
        Do("send MapSelect ShopOut", "send MapSelect BackMenu", "send MenuControl ClickCircle");
        Assert.True(MenuControl.isAdventure);
        Assert.Equal(100, GameObject.Find("shop").transform.position.x);

        // The first escape closes help page tu2 by moving it to y 10; only the second asks the
        // host to quit.
        Do("send MapSelect BackMenu", "send MenuControl ShowTu2", "wait 1", "key escape", "wait 0.1");
        Assert.Equal(10, GameObject.Find("/MenuControl/tu2").transform.position.y);
        Assert.False(Host.QuitRequested);
        Do("wait 1", "key escape", "wait 0.1");
        Assert.True(Host.QuitRequested);
    }
}
