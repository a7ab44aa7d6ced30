/*
 * Checks that enemies leaving the survival arena alive take their head icons with them. The test
 * launches the game, starts survival, and clones three of the spawner's enemyKind prefabs. After a
 * short wait it expects each icon to be active. It then moves every enemy to x = 20 and expects
 * the enemies destroyed and their icons inactive.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    static GameObject HeadIcon(GameObject enemy)
    {
        // The icon is read by reflection from the first live MonoBehaviour on the object, so the
        // enemy script must come before any other MonoBehaviour.
        var script = enemy.GetComponent(typeof(MonoBehaviour));
        return (GameObject)script.GetType().GetField("headIconInstance", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);
    }

    [Fact]
    public void EnemiesLeavingTheArenaAliveTakeTheirHeadIconsAway()
    {
        Launch();
        Do("send MenuControl ClickSurvival", "send MapSelect StartSurvival");
        var kinds = Find<enemyPawner>().enemyKind;
        // The green, yellow and red enemies of the level scenes.
        var enemies = new[] { 2, 3, 8 }.Select(k => ((Transform)Object.Instantiate(kinds[k], new Vector3(k, 0, 6), Quaternion.identity)).gameObject).ToList();
        Do("wait 0.1");
        var icons = enemies.Select(HeadIcon).ToList();
        Assert.All(icons, icon => Assert.True(icon.activeInHierarchy));

        foreach (var enemy in enemies) enemy.transform.position = new Vector3(20, 0, 0);
        Do("wait 0.1");
        Assert.All(enemies, enemy => Assert.True(enemy == null));
        Assert.All(icons, icon => Assert.False(icon.activeInHierarchy));
    }
}
