/*
 * Checks the rules a level rests on, each against worked numbers: medals, damage and its score
 * cost, life regain, breaking walls, ships and the core, the base's turn, payments and endless
 * rounds. Each test loads a scene through the helpers of LevelTests (Play, Swipe, Build, Tap,
 * Press, Until), brought in by the static import. It then drives the engine with Host frames and
 * seconds before it asserts. Objects are reached through Scenes and through the static
 * MoneyController and ScoreController, whose texts Money and Score read.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LevelTests;

/// <summary>The rules that a level rests on: medals, life, the base's turn, the swipe and the money.</summary>
public class LevelRuleTests : GameTest
{
    /// <summary>Level 11 whose base has that many turrets (a step of 360/turrets degrees).</summary>
    static MovementBase Turrets(int turrets)
    {
        // No frame is running, so the load happens at once and the base can be changed before the
        // single frame runs.
        SceneManager.LoadScene("Level11");
        Scenes.movementBase.turrets = turrets;
        Host.Frames(1);
        return Scenes.movementBase;
    }

    /// <summary>
    /// The pairs sit one below and one at each threshold of 100, 200 and 400; for example, 199
    /// still gives medal 1 and 200 gives medal 2.
    /// </summary>
    [Theory]
    [InlineData(99, 0)]
    [InlineData(100, 1)]
    [InlineData(199, 1)]
    [InlineData(200, 2)]
    [InlineData(399, 2)]
    [InlineData(400, 3)]
    public void TheMedalIsTheHighestThresholdReached(int score, int medal)
    {
        Play();
        Assert.Equal(medal, MedalController.getReachedMedal(score));
    }

    [Fact]
    public void DamageIsClampedToTheLifeLeftAndCostsAsMuchScore()
    {
        // Trace: score 150. The first 30 damage leaves 70 life and 120 score. The next 100 is
        // clamped to the 70 life left, so life is 0 and the score falls by 70 to 50.
        Play();
        ScoreController.PositivScore(150);
        HealthManager wall = Scenes.walls[0];
        wall.Damage(30);
        Assert.Equal(70, wall.life);
        Assert.Equal("Score: 120", Score);
        wall.Damage(100);
        Assert.Equal(0, wall.life);
        Assert.Equal("Score: 50", Score);
    }

    [Fact]
    public void LifeIsRegainedEachPeriodUpToTheStartLife()
    {
        // The regain settings are made before the first frame runs. After 20 damage the life is
        // 80. Each check falls half a second into a one-second period, away from the tick, and
        // reads 80, 90, 100 and 100, as regain stops at the start life of 100.
        SceneManager.LoadScene("Level11");
        HealthManager wall = Scenes.walls[0];
        wall.regain = true;
        wall.regainLife = 10;
        wall.secsForRegain = 1;
        Host.Frames(1);
        wall.Damage(20);
        foreach (float life in new float[] { 80, 90, 100, 100 })
        {
            Host.Seconds(0.5f);
            Assert.Equal(life, wall.life);
            Host.Seconds(0.5f);
        }
    }

    [Fact]
    public void LifeAtZeroBreaksAWallDestroysAShipAndTheCore()
    {
        // Trace: the destroyed ship gives 100 score and 25 money (300 to 325). The core's last 100
        // life then cost 100 score, so the lose panel shows 0.
        Play();
        HealthManager wall = Scenes.walls[0];
        wall.Damage(100);
        Host.Frames(2);
        Assert.False(wall.gameObject.activeSelf);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<WallFragments>() != null && g.transform.position == wall.transform.position);

        Assert.True(Until(() => GameObject.FindGameObjectWithTag("Ship") != null, 100));
        GameObject ship = GameObject.FindGameObjectWithTag("Ship");
        ship.GetComponentInChildren<HealthManager>().Damage(30);
        Host.Frames(2);
        Assert.True(ship == null);
        Assert.Equal("Score: 100", Score);
        Assert.Equal("$: 325", Money);

        Scenes.coreLife.Damage(100);
        Assert.True(Until(() => Scenes.endPanel.gameObject.activeSelf, 200));
        Assert.True(Scenes.coreLife == null);
        Assert.True(Scenes.endPanel.losePart.activeSelf);
        Assert.Equal("Score: 0", Scenes.endPanel.scoreText.text);
    }

    [Theory]
    [InlineData(6, 60, true)]
    [InlineData(8, 45, false)]
    public void ATurnSnapsToTheExactAngleOnlyWithinOneDegree(int turrets, float angle, bool snapped)
    {
        // The base turns one step, 360/6 = 60 or 360/8 = 45 degrees. After 3 s both angles end
        // within a degree of the step, but only the 60-degree case lands within 0.001.
        MovementBase movementBase = Turrets(turrets);
        movementBase.Move(0);
        Host.Seconds(3);
        float y = movementBase.transform.eulerAngles.y;
        Assert.InRange(y, angle - 1, angle + 1);
        Assert.Equal(snapped, Math.Abs(y - angle) < 1e-3);
    }

    [Theory]
    [InlineData(120, 12, 300)]
    [InlineData(-120, 12, 60)]
    [InlineData(0, 12, 0)]
    [InlineData(120, 3, 0)]
    public void ASwipeAroundTheCentreTurnsTheBaseAgainstItsSense(int sweep, int frames, float angle)
    {
        // With six turrets, an anticlockwise 120-degree swipe over 12 frames leaves the base at
        // 300, one 60-degree step the other way, and -120 leaves it at 60. No sweep leaves it at
        // 0, and so does the same 120 degrees done in only 3 frames.
        MovementBase movementBase = Turrets(6);
        Swipe(sweep, frames);
        Assert.Equal(angle, movementBase.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void TowersAndUpgradesArePaidAndRefusedWithoutEnoughMoney()
    {
        // Trace: 300 - 200 = 100, and the first tower now costs 60, leaving 40. The build on the
        // second base is refused at 40 and returns null. Adding 10 gives 50, which pays the 50
        // upgrade down to 0, and the next upgrade is refused.
        Play();
        Scenes.towerBase.GetComponentInParent<TowerControll>().towers[0].GetComponentInChildren<Tower>().towerCosts = 60;
        MoneyController.TakeOffMoney(200);
        Assert.Equal("$: 100", Money);
        Tower tower = Build(1);
        Assert.Equal("$: 40", Money);
        Assert.Null(Build(0, Scenes.towerBase.transform.parent.GetChild(1).GetComponent<TowerBase>()));
        Assert.Equal("$: 40", Money);
        MoneyController.GetMoney(10);
        Tap(Scenes.towerBase.transform.position);
        Press(Menu.upgradeButton);
        Assert.Equal(1, tower.upgradeStage);
        Assert.Equal("$: 0", Money);
        Press(Menu.upgradeButton);
        Assert.Equal(1, tower.upgradeStage);
        Assert.Equal("$: 0", Money);
    }

    [Fact]
    public void WallRepairIsRefusedWithTooLittleMoney()
    {
        // 300 + 699 = 999, one short of the 1000 that a repair takes in LevelTests. A direct
        // Repair() call leaves the wall at 90 and the money untouched.
        Play();
        MoneyController.GetMoney(699);
        Scenes.walls[0].Damage(10);
        Host.Frames(1);
        GameObject repair = Named("WallRepair");
        Assert.False(repair.GetComponentInChildren<Button>().interactable);
        repair.GetComponent<WallRepairController>().Repair();
        Assert.Equal(90, Scenes.walls[0].life);
        Assert.Equal("$: 999", Money);
    }

    [Fact]
    public void ADeadBossWingTurnsGreyAndIsNoLongerATarget()
    {
        // The boss sits at x = 6, turned to 270 degrees. The tower built in colour 1 targets the
        // boss's colour-1 wing, drops it once the wing is dead, and still has no target five
        // frames later.
        Play();
        Tower tower = Build(1);
        GameObject boss = ObjectPool.instance.GetObjectForType("BossShip", false);
        boss.transform.position = new Vector3(6, 0, 0);
        boss.transform.rotation = Quaternion.Euler(0, 270, 0);
        Wing wing = boss.GetComponentsInChildren<Wing>().Single(w => w.color == 1);
        Assert.True(Until(() => tower.target == wing.transform, 50));
        wing.GetComponentInChildren<HealthManager>().Damage(100);
        Assert.True(Until(() => tower.target == null, 100));
        Assert.True(wing.dead);
        Assert.Equal(ColorService.GetBaseColorBoss(), wing.GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_Color"));
        Host.Frames(5);
        Assert.Null(tower.target);
    }

    [Fact]
    public void EndlessRoundsGrowWithEveryShipTypeAndOnlyColoursInPlay()
    {
        // Build index 3 is the endless level, and the colours {false, true} leave only colour 1 in
        // play. Until's check kills every ship it finds and records the largest shipCount, so the
        // loop ends once a round has 4 ships. The SortedSet keeps the names in order for the
        // comparison.
        SceneManager.LoadScene(3);
        Scenes.waveController.spawnPoints[0].GetComponentInParent<DifficultController>().colors = new[] { false, true };
        int most = 0;
        var types = new System.Collections.Generic.SortedSet<string>();
        Assert.True(Until(() =>
        {
            foreach (GameObject ship in GameObject.FindGameObjectsWithTag("Ship"))
            {
                Assert.Equal(1, ship.GetComponent<Ship>().color);
                types.Add(ship.name);
                ship.GetComponentInChildren<HealthManager>().Damage(100);
            }
            most = Math.Max(most, Scenes.waveController.spawnPoints[0].shipCount);
            return most == 4;
        }, 3000));
        Assert.Equal(new[] { "HeavyShip", "LightShip", "MediumShip" }, types);
    }
}
