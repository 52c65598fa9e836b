/*
 * Checks the rules behind the jobs one at a time: how the bars display values, how long screen
 * shake lasts, the break threshold, when firing is allowed, the regen delay, and the game-over
 * arithmetic. Several tests set state directly and then read back what the screen shows.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using Xunit;
using static JobTests;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// xUnit builds a new RuleTests for every test, so each test gets its own fresh GameScene.
    /// </summary>
    private readonly GameScene game = new GameScene();

    [Fact]
    public void HPBarPartsFillInTurn()
    {
        game.Player.HPBar.Current = 60;
        // The parts fill in order: 60 points fill two parts and 40% of the third, and leave the
        // fourth empty.
        Assert.Equal(new[] { 1, 1, 0.4f, 0 }, game.HPParts.Select(GameScene.Fill), (a, b) => Mathf.Abs(a - b) < 1e-5f);
    }

    [Fact]
    public void AmmoPipsShowTheRechargingOne()
    {
        var weapon = game.Player.Weapons[0];
        weapon.CurrentAmmo = 7;
        weapon.AmmoBar.Recharge = 0.5f;
        // With seven rounds, the eighth pip shows the recharge and the last two are empty.
        Assert.Equal("#######(50%)..", game.AmmoPips);
        var recharging = game.AmmoFills.GetChild(7).GetComponent<ProceduralImage>();
        Assert.Equal((true, 0.05f), (recharging.enabled, recharging.color.a));
        // Full ammo has no recharging pip, and a recharge then changes nothing.
        weapon.CurrentAmmo = 10;
        weapon.AmmoBar.Recharge = 0.5f;
        Assert.Equal("##########", game.AmmoPips);
    }

    [Fact]
    public void ScreenShakeKeepsTheLongerOfNewAndRemaining()
    {
        var camera = ScreenShake.Instance.transform;
        // Case one: 0.3 s remain at retrigger, so the new 0.5 s wins. Case two: 0.7 s remain,
        // which outlasts the new 0.5 s.
        foreach (var (elapsed, lasts) in new[] { (0.7f, 0.5f), (0.3f, 0.7f) })
        {
            ScreenShake.Trigger(1, 1);
            game.Wait(elapsed);
            ScreenShake.Trigger(1, 0.5f);
            // The camera must still be offset just before the expected end and back at zero just
            // after it.
            game.Wait(lasts - 0.05f);
            Assert.NotEqual(Vector3.zero, camera.localPosition);
            game.Wait(0.1f);
            Assert.Equal(Vector3.zero, camera.localPosition);
        }
    }

    [Fact]
    public void OnlyForceAboveForceNeededBreaks()
    {
        var broken = 0;
        game.Rock.OnDestruction += () => broken++;
        // A hit exactly equal to ForceNeeded does not break the rock.
        game.Rock.Hit(game.Rock.ForceNeeded);
        // Destroyed objects leave Scene.Objects only at the end of a frame, which is why the test
        // waits before checking.
        game.Wait(0.1f);
        Assert.Equal((true, 0), (InScene("Rock"), broken));
        game.Rock.Hit(game.Rock.ForceNeeded + 0.01f);
        game.Wait(0.1f);
        Assert.Equal((false, 1), (InScene("Rock"), broken));
    }

    [Fact]
    public void FireWaitsOutTheFirstSecondAndNeedsAmmo()
    {
        game.Wait(0.9f);
        Assert.Empty(Printed(game.Fire));
        game.Wait(0.2f);
        // Eleven shots give ten throws because the weapon holds ten rounds.
        Assert.Equal(10, Regex.Matches(Printed(() => { for (var i = 0; i < 11; i++) game.Fire(); }), "sound Throw").Count);
    }

    [Fact]
    public void RegenStartsThreeSecondsAfterTheLastDamage()
    {
        game.Player.Health = 50;
        game.Wait(2.9f);
        Assert.Equal(50, Health(game), 3);
        game.Wait(1.1f);
        // Regen begins at three seconds, and by four seconds about one point has come back.
        Assert.InRange(Health(game), 50.8f, 51.2f);
        // Lowering health again restarts the three-second delay.
        game.Player.Health = 40;
        game.Wait(2.9f);
        Assert.Equal(40, Health(game), 3);
    }

    [Fact]
    public void GameOverTellsTheDepthAndTheWayLeft()
    {
        game.Player.transform.position = new Vector3(0, -28000.7f, 0);
        game.Player.Health = 0;
        // y = −28000.7 truncates to 28000 m.
        Assert.Equal("28000 m", game.Player.DepthLabel.text);
        // 2,800,000 − 28,000 = 2,772,000 m left, and 28,000 / 2,800,000 = 1.000%.
        Assert.Equal("(That's just 2772000 m to go to the outer core, you made it 1.000% of the way!)", game.Player.GoalLabel.text);
    }
}
