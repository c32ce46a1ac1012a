using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LevelTests;

/// <summary>The rules the level's jobs rest on: medals, life, the base's turn, the swipe and the money.</summary>
public class LevelRuleTests : GameTest
{
    /// <summary>Level 11 whose base has that many turrets (a step of 360/turrets degrees).</summary>
    static MovementBase Turrets(int turrets)
    {
        SceneManager.LoadScene("Level11");
        Scenes.movementBase.turrets = turrets;
        Host.Frames(1);
        return Scenes.movementBase;
    }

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
        Play();
        HealthManager wall = Scenes.walls[0];
        wall.Damage(100);
        Host.Frames(2);
        Assert.False(wall.gameObject.activeSelf);
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.GetComponent<WallFragments>() != null);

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
        MovementBase movementBase = Turrets(6);
        Swipe(sweep, frames);
        Assert.Equal(angle, movementBase.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void TowersAndUpgradesArePaidAndRefusedWithoutEnoughMoney()
    {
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
        Play();
        MoneyController.GetMoney(9699);
        Scenes.walls[0].Damage(10);
        Host.Frames(1);
        GameObject repair = Named("WallRepair");
        Assert.False(repair.GetComponentInChildren<Button>().interactable);
        repair.GetComponent<WallRepairController>().Repair();
        Assert.Equal(90, Scenes.walls[0].life);
        Assert.Equal("$: 9999", Money);
    }

    [Fact]
    public void ADeadBossWingTurnsGreyAndIsNoLongerATarget()
    {
        Play();
        Tower tower = Build(1);
        GameObject wing = null;
        HealthManager body = null;
        Host.Build(() =>
        {
            wing = new GameObject("Wing", typeof(BoxCollider), typeof(Wing)) { tag = "BossShip" };
            wing.transform.position = new Vector3(3, 0, -3);
            wing.GetComponent<Wing>().color = 1;
            var aim = new GameObject("Aim", typeof(BoxCollider)) { layer = 13 };
            var hit = new GameObject("Body", typeof(HealthManager)) { tag = "BossShipBody" };
            var mesh = new GameObject("Mesh", typeof(MeshRenderer));
            mesh.GetComponent<MeshRenderer>().materials = new[] { new Material("maincolourship") };
            body = hit.GetComponent<HealthManager>();
            aim.transform.parent = hit.transform.parent = mesh.transform.parent = wing.transform;
        });
        Assert.True(Until(() => tower.target == wing.transform, 50));
        body.Damage(100);
        Assert.True(Until(() => tower.target == null, 100));
        Assert.True(wing.GetComponent<Wing>().dead);
        Assert.Equal(ColorService.GetBaseColorBoss(), wing.GetComponentInChildren<MeshRenderer>().materials[0].GetColor("_Color"));
        Host.Frames(5);
        Assert.Null(tower.target);
    }

    [Fact]
    public void EndlessRoundsGrowAndOnlyColoursInPlaySpawn()
    {
        SceneManager.LoadScene(3);
        Scenes.waveController.spawnPoints[0].GetComponentInParent<DifficultController>().colors = new[] { false, true };
        int most = 0;
        Assert.True(Until(() =>
        {
            foreach (GameObject ship in GameObject.FindGameObjectsWithTag("Ship"))
            {
                Assert.Equal(1, ship.GetComponent<Ship>().color);
                ship.GetComponentInChildren<HealthManager>().Damage(100);
            }
            most = Math.Max(most, Scenes.waveController.spawnPoints[0].shipCount);
            return most == 4;
        }, 3000));
    }
}
