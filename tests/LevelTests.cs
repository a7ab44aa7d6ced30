/*
 * Drives whole levels through scripted touch, key and message commands and checks what follows:
 * movement, firing and kills, item bags, winning, dying and revival, pausing, tap movement, and
 * survival waves with towers. Helpers read the live scene. Player locates the player component and
 * NearestEnemy picks a target. Aim and Play turn world positions into drags around the stick
 * centres (200,300) for the left stick and (720,320) for the right stick. Drop spawns an item bag
 * on the player. Each test calls Launch and reaches a level through menu messages before any
 * helper touches the player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// Looked up on every access, so it follows the player of whichever launch is current.
    /// </summary>
    static PlayerCollision Player => Find<PlayerCollision>();

    /// <summary>Holds the right stick pointed at a world point; fingers are 1 (right) and 0 (left).</summary>
    static string[] Aim(Vector3 at)
    {
        var d = (at - Player.transform.position);
        // Only the x and z offset counts, scaled to a 90 pixel drag: a target at (0,0,5) seen from
        // a player at the origin gives (0,90), so the finger moves to 720 410.
        var dir = new Vector2(d.x, d.z).normalized * 90;
        return new[] { "touch 1 began 720 320", "wait 0.04", $"touch 1 moved {720 + dir.x} {320 + dir.y}", "wait 0.04" };
    }

    /// <summary>
    /// The tower shares the "enemys" tag, so it is excluded by name. Squared distance orders the
    /// same as distance, and the result is null when no active enemy exists.
    /// </summary>
    static GameObject NearestEnemy() => Host.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "enemys" && g.name != "Towers")
        .OrderBy(g => (g.transform.position - Player.transform.position).sqrMagnitude).FirstOrDefault();

    [Fact]
    public void TouchesMoveAndFireAndShotEnemiesDieForScore()
    {
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapMap1", "send MapSelect TapRank1");
        // The left stick is dragged 90 pixels up for half a second, which must carry the player
        // more than 1.5 units along +z.
        Do("touch 0 began 200 300", "wait 0.04", "touch 0 moved 200 390", "wait 0.5", "touch 0 ended 200 390", "wait 0.04");
        Assert.True(Player.transform.position.z > 1.5f);

        // Waits until an enemy is within 4 units, so the shot below is in range.
        Wait(() => NearestEnemy() != null && (NearestEnemy().transform.position - Player.transform.position).magnitude < 4, 20);
        var enemy = NearestEnemy().GetComponent<enemyController>();
        Do(Aim(enemy.transform.position));
        // A destroyed Unity object compares as false, so this ends once the enemy is destroyed;
        // its life field is checked afterwards.
        Wait(() => !enemy, 5);
        Assert.True(enemy.enemyLife < 1);
        Do("wait 0.5");
        Assert.True(Player.score > 0);
        // A kill must not cost a life, and the score label must show the same number as the score
        // field.
        Assert.Equal(3, Player.playerLife);
        Assert.Equal(Player.score.ToString(), Text("/PanelController/EZguiController/scoreNumber"));
    }

    /// <summary>
    /// Spawns entry bag of the item spawner's list half a unit above the player, so it is picked up
    /// without moving; each call below then waits 0.3 seconds.
    /// </summary>
    static void Drop(int bag) =>
        Object.Instantiate(Find<ItemPawner>().itemBag[bag], Player.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);

    static bool Active(string name) => Host.SceneObjects().Any(g => g.activeInHierarchy && g.name == name);

    [Fact]
    public void BagsChangeWeaponTurnOnTheCannonAndTankAndHeal()
    {
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapRank1");
        Drop(1);
        Do("wait 0.3");
        // Bag 1 sets every AutoFire under Control to frequency 6, and its shots appear as bullet2
        // clones.
        Assert.All(Find<Control>().GetComponentsInChildren(typeof(AutoFire)), gun => Assert.Equal(6, ((AutoFire)gun).frequency));
        Do(Aim(new Vector3(0, 0, 5)));
        Assert.True(Active("bullet2(Clone)"));
        // Lifting finger 1 releases the fire stick, so the next weapon starts from a fresh press.
        Do("touch 1 ended 720 400", "wait 0.5");

        Drop(5);
        Do("wait 0.3");
        // Bag 5 switches to the cannon: the chicken's animation name starts with "pao", two
        // numbered paodan clones appear when firing, and bullet2 stops.
        Assert.StartsWith("pao", GameObject.Find("/Player/chicken").GetComponent<Animation>().playing);
        Wait(() => NearestEnemy() != null && (NearestEnemy().transform.position - Player.transform.position).magnitude < 5, 20);
        var enemy = NearestEnemy().GetComponent<enemyController>();
        Do(Aim(enemy.transform.position));
        Assert.True(Active("paodan(Clone)0") && Active("paodan(Clone)1"));
        Assert.False(Active("bullet2(Clone)"));
        Wait(() => Active("explosion(Clone)"), 2);
        Wait(() => enemy.enemyLife < 10, 2);
        Do("touch 1 ended 720 400", "wait 0.1");

        // One hit drops lives from 3 to 2, so bag 7 has something to heal back.
        Player.harmFromEnemy();
        Assert.Equal(2, Player.playerLife);
        Drop(7);
        Do("wait 0.3");
        Assert.Equal(3, Player.playerLife);

        // Bag 6 swaps the chicken for the tank; after 0.3 plus 14.5 seconds the tank must be gone
        // and the chicken back.
        Drop(6);
        Do("wait 0.3");
        Assert.NotNull(GameObject.Find("/Player/tank"));
        Assert.Null(GameObject.Find("/Player/chicken"));
        Do("wait 14.5");
        Assert.Null(GameObject.Find("/Player/tank"));
        Assert.NotNull(GameObject.Find("/Player/chicken"));
    }

    /// <summary>
    /// Finds only objects under the level panel that are currently present, so a hidden panel reads
    /// as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find("/PanelController/EZguiController/panel/" + name) != null;

    /// <summary>A player who fires at the nearest enemy and steps back from it, until the condition holds.</summary>
    void Play(System.Func<bool> until, float seconds)
    {
        // Both fingers go down once at the stick centres and stay down; the loop only moves them.
        Do("touch 0 began 200 300", "touch 1 began 720 320");
        // Each pass advances 0.1 seconds, matching the wait below. The condition is checked before
        // each pass, so seconds caps the simulated time.
        for (float t = 0; t < seconds && !until(); t += 0.1f)
        {
            if (NearestEnemy() is GameObject enemy)
            {
                var d = enemy.transform.position - Player.transform.position;
                var aim = new Vector2(d.x, d.z).normalized * 90;
                // Within 4 units the left stick pulls straight away from the enemy. Further out it
                // steers back toward the origin at 10 pixels per unit: a player at (2,0,-1) gives
                // step (-20,10), a move to 180 310.
                var step = d.magnitude < 4 ? aim * -1 : new Vector2(-Player.transform.position.x, -Player.transform.position.z) * 10;
                Do($"touch 1 moved {720 + aim.x} {320 + aim.y}", $"touch 0 moved {200 + step.x} {300 + step.y}");
            }
            Do("wait 0.1");
        }
        // Checked again so that a run which used up its seconds fails with "timed out".
        Assert.True(until(), "timed out");
    }

    [Fact]
    public void ReachingTheTargetShowsTheWinBoardAndSavesTheRank()
    {
        // Stored values are seeded before Launch so the menu reads them at start.
        Saved(("cjyi", "1555555503"), ("zdg", "2"));
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapMap1", "send MapSelect TapRank2");
        Play(() => Shown("winBoard"), 120);
        Assert.True(Shown("winBoard") && Shown("Zshengli") && Shown("nextIcon"));
        Assert.Equal("3", GameObject.Find("/PanelController/EZguiController/panel/winBoard/thisStar").GetComponent<UIStateToggleBtn>().StateName);
        // The board must show star state "3" and gold " 104" with a leading space. The same 104
        // must reach the total, and "cjyi" and "zdg" must be stored as the strings shown.
        Assert.Equal(" 104", Text("/PanelController/EZguiController/panel/winBoard/thisGold"));
        Assert.Equal(104, MenuControl.playerTotalGold);
        Assert.Equal("1555555033", Stored("cjyi"));
        Assert.Equal("3", Stored("zdg"));
        // The game stays frozen while the board is up; Next must load level1 at rank 3 and restore
        // time scale 1.
        Assert.Equal(0, Time.timeScale);
        Do("send EZguiController Next");
        Assert.Equal(3, MapSelect.currentRank);
        Assert.Equal("level1", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void WhenLivesRunOutTheDeadScreenShows()
    {
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapRank1");
        // Nobody plays, so the player loses all lives; 2.5 seconds then let the end screen appear.
        Wait(() => Player.playerLife == 0, 90);
        Do("wait 2.5");
        Assert.True(Shown("Zshibai") && Shown("shopIcon"));
        // In adventure mode a loss shows the failure title and shop icon, with no board and no
        // revival icon.
        Assert.False(Shown("winBoard") || Shown("fuhuoIcon"));

        Saved(("cjs", "2"));
        Launch();
        Do("send MenuControl ClickSurvival", "send MapSelect StartSurvival");
        Wait(() => Player.playerLife == 0, 90);
        Do("wait 2.5");
        Assert.True(Shown("winBoard") && Shown("Zdefen") && Shown("fuhuoIcon"));
        int score = int.Parse(Text("/PanelController/EZguiController/panel/winBoard/thisScore")), wave = Find<EZGUIControler>().thisWave;
        Assert.True(score > 0 && wave > 0);
        // Expected gold is floor(score * 1.2) plus 12 per wave: score 50 and wave 3 give 60 + 36 =
        // 96.
        int gold = Mathf.FloorToInt(score * 1.2f) + wave * 12;
        Assert.Equal(" " + gold, Text("/PanelController/EZguiController/panel/winBoard/thisGold"));
        Assert.Equal(score.ToString(), Stored("zgyi"));
        Assert.Equal(wave.ToString(), Stored("zhyi"));
        Assert.Equal(gold.ToString(), Stored("zjb"));

        // With payment reported, revival refills lives to 3; after the next death the gold label
        // shows the accumulated total gold.
        BillingService.Paid = true;
        Do("send EZguiController ClickFuHuo");
        Assert.Equal(3, Player.playerLife);
        Wait(() => Player.playerLife == 0, 90);
        Do("wait 2.5");
        Assert.True(Shown("Zdefen") && Shown("fuhuoIcon"));
        Assert.Equal(" " + MenuControl.playerTotalGold, Text("/PanelController/EZguiController/panel/winBoard/thisGold"));
        BillingService.Paid = false;
        // Unpaid, the revival button returns to the map scene.
        Do("send EZguiController ClickFuHuo");
        Assert.Equal("map", Application.loadedLevelName);
    }

    [Fact]
    public void EscapeAndThePauseButtonPauseAndContinueResumes()
    {
        Launch();
        Do("send MenuControl ClickCircle", "send MapSelect TapRank1", "key escape", "wait 0.1");
        Assert.True(Shown("Zzanting") && Shown("continueIcon"));
        Assert.Equal(0, Time.timeScale);
        // A drag while paused must leave the player at the origin.
        Do("touch 0 began 200 300", "wait 0.04", "touch 0 moved 200 390", "wait 0.5");
        Assert.Equal(Vector3.zero, Player.transform.position);
        Do("send EZguiController Continue");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(-20, Find<EZGUIControler>().panelTr.position.x);
        // A Next sent between app pause and resume must not advance the rank; the game comes back
        // paused.
        Do("app pause", "send EZguiController Next", "app resume");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Zzanting") && Shown("continueIcon"));
        Assert.Equal(1, MapSelect.currentRank);
        Do("send EZguiController Continue");
        Assert.Equal(1, Time.timeScale);

        // With pads, a held press at 900 610 pauses and a press at 480 173 resumes.
        Launch(pads: true);
        Do("send MenuControl ClickCircle", "send MapSelect TapRank1", "touch 5 began 900 610", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Do("touch 5 began 480 173", "wait 0.1");
        Assert.Equal(1, Time.timeScale);

        // Sticks let go wherever their finger lifts: the pause press took the fire stick.
        var fire = Find<fireStick>();
        var knob = fire.GetComponent<GUITexture>();
        Do("touch 5 ended 480 173", "wait 0.1");
        Assert.False(knob.enabled);
        // The left stick, dragged far right and released, must reset its pad position to zero.
        Do("touch 0 began 200 300", "wait 0.1", "touch 0 moved 250 300", "wait 0.1", "touch 0 moved 600 300", "wait 0.1", "touch 0 ended 600 300", "wait 0.1");
        Assert.Equal(Vector2.zero, Find<joyStick>().padPosition);
        Do("touch 1 began 720 320", "wait 0.1", "touch 1 moved 730 330", "wait 0.1", "touch 5 began 900 610", "wait 1");
        // The fire stick is held while pause is pressed, then both are released and play resumes;
        // the stick must end untouched with its knob hidden.
        Do("touch 1 ended 730 330", "touch 5 ended 900 610", "wait 0.1", "touch 5 began 480 173", "wait 0.1", "touch 5 ended 480 173", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.False(fire.isFireTouched || knob.enabled);
    }

    [Fact]
    public void ATapMovesTheChickenTowardItFacingTheWay()
    {
        Launch(tap: true);
        Do("send MenuControl ClickCircle", "send MapSelect TapRank1", "touch 0 began 200 60", "wait 0.04", "touch 0 stationary 200 60", "wait 0.5");
        var moved = Player.transform.position;
        Assert.True(moved.x < -0.5f);
        // The chicken must move toward the touch at 200 60, to negative x, facing within about 26
        // degrees of its movement (dot above 0.9).
        Assert.True(Vector3.Dot(Player.transform.forward, new Vector3(moved.x, 0, moved.z).normalized) > 0.9f);
    }

    [Fact]
    public void SurvivalAnnouncesWavesAndTowersRiseShootAndPay()
    {
        Launch();
        Do("send MenuControl ClickSurvival", "send MapSelect StartSurvival");
        var gui = Find<EZGUIControler>();
        var tower = GameObject.Find("Towers");
        // isNoDie keeps the scripted player alive through the long survival run.
        Player.isNoDie = true;
        Play(() => gui.isWaveActive, 30);
        Do("wait 0.5");
        Assert.True(gui.Wave.position.x > gui.tipOriginX);
        // The tower counts as risen once its renderer is enabled, expected at wave 7, and then it
        // fires TowerFireBall clones.
        Play(() => tower.GetComponent<MeshRenderer>().enabled, 240);
        Assert.Equal(7, gui.thisWave);
        Wait(() => Active("TowerFireBall(Clone)"), 3);
        Do("touch 1 ended 720 320");

        // The condition steers: each check drags the left stick 10 pixels per unit toward the
        // tower, ending within 3 units.
        Wait(() =>
        {
            var d = tower.transform.position - Player.transform.position;
            Do($"touch 0 moved {200 + d.x * 10} {300 + d.z * 10}");
            return d.magnitude < 3;
        }, 10);
        Do("touch 0 ended 200 300");
        int before = Player.score;
        Do(Aim(tower.transform.position));
        Wait(() => !tower.GetComponent<MeshRenderer>().enabled, 10);
        Do("wait 0.1");
        // Destroying the tower hides its renderer and must add at least 70 to the score.
        Assert.True(Player.score >= before + 70);
    }
}
