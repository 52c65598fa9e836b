/*
 * Plays each job through a GameScene and checks what reaches the player: cursor, health bar, ammo
 * pips, depth meter, labels, and the sound and effect lines written to the console. Most tests
 * advance time with Wait, hold the controls with Move and Look, and read state off the scene
 * afterwards. Health and Printed are shared helpers, and RuleTests reuses them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job played in the example's scene, read off the screen where a player sees it.</summary>
public class JobTests
{
    /// <summary>
    /// The four HP parts each fill from 0 to 1 and each counts as 25 points, so fills of 1, 1, 0.4
    /// and 0 give 25 × 2.4 = 60.
    /// </summary>
    public static float Health(GameScene game) => 25 * game.HPParts.Sum(GameScene.Fill);

    public static bool InScene(string name) => Scene.Objects.Any(o => o.name == name);

    /// <summary>
    /// Temporarily sends the console to a StringWriter so a test can match the "sound …" and
    /// "effect …" lines that the action writes.
    /// </summary>
    public static string Printed(Action action)
    {
        var console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        action();
        Console.SetOut(console);
        return printed.ToString();
    }

    [Fact]
    public void StartADive()
    {
        // Setting the cursor visible first means the later check proves that starting the scene
        // hid it.
        Cursor.visible = true;
        var game = new GameScene();
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Assert.Equal(100, Health(game));
        var color = game.Player.Weapons[0].AmmoColor;
        Assert.Equal(10, game.AmmoFills.childCount);
        for (var i = 0; i < 10; i++)
        {
            var pip = game.AmmoFills.GetChild(i).GetComponent<ProceduralImage>();
            // Only red, green and blue are compared, because the pips' alpha is allowed to differ
            // from the weapon colour.
            Assert.Equal((true, color.r, color.g, color.b), (pip.enabled, pip.color.r, pip.color.g, pip.color.b));
        }
    }

    [Fact]
    public void ThrustAndSteer()
    {
        // At 30 frames a second the vehicle ends where it does at 60.
        var slow = new GameScene();
        slow.Move(1);
        slow.Look(0, -5);
        // Sixty frames of 1/30 s make two seconds, which is 100 fixed steps of 0.02 s, the same
        // count as a two-second Wait.
        for (var frame = 0; frame < 60; frame++)
            Scene.Frame(1f / 30);
        var slowAt = slow.Player.transform.position;

        var game = new GameScene();
        var player = game.Player;
        game.Move(1);
        game.Look(0, -5);
        game.Wait(2);
        Assert.Equal(1, player.Engine.GetComponent<AudioSource>().volume);
        var (facing, at) = (player.transform.forward, player.transform.position);
        Assert.True(facing.y < -0.3f && at.z > 5 && at.y < -2 && player.Reticle.anchoredPosition.y < -100);
        // The half-metre tolerance allows for Update running half as often as at the faster frame
        // rate.
        Assert.InRange((at - slowAt).magnitude, 0, 0.5f);
        // The meter shows depth truncated to whole metres, so y = −2.7 reads "2 m".
        Assert.Equal($"{(int)-at.y} m", game.DepthMeter.text);

        // Let go of the controls on a tilt: the reticle rolls with it, and pitch and roll are righted.
        game.Move(0);
        game.Look(0, 0);
        // Clearing the spin left over from steering keeps it from undoing the tilt set on the next
        // line.
        player.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        player.transform.localEulerAngles = new Vector3(20, 0, 30);
        game.Wait(0.1f);
        // Around 330 is −30° in the 0–360 range that euler angles report, which matches the 30°
        // roll.
        Assert.InRange(player.Reticle.localEulerAngles.z, 329, 331);
        Assert.Equal(0, player.Engine.GetComponent<AudioSource>().volume);
        game.Wait(5);
        // Both ranges end below the 20° and 30° set above, so both angles have fallen within five
        // seconds.
        Assert.InRange(player.vehiclePitch, 0, 19);
        Assert.InRange(player.vehicleRoll, 0, 28);
    }

    [Fact]
    public void FireTNT()
    {
        var game = new GameScene();
        // Firing is blocked for the first second, as RuleTests checks.
        game.Wait(1.1f);
        Assert.Contains("sound Throw", Printed(game.Fire));
        game.Wait(0.1f);
        Assert.InRange(Scene.Objects.Single(o => o.name == "TNT").transform.position.z, 2, 3.5);
        // A pip takes about five seconds to recharge: 0.1 s shows 2%, 2.5 s shows 50%, and after
        // 5.1 s all ten pips are full.
        Assert.Equal("#########(2%)", game.AmmoPips);
        game.Wait(2.4f);
        Assert.Equal("#########(50%)", game.AmmoPips);
        game.Wait(2.6f);
        Assert.Equal("##########", game.AmmoPips);
    }

    [Fact]
    public void BlastBreaksTheRockNearestHardestAndHitsTheMonster()
    {
        var game = new GameScene();
        // Moving the monster next to the rock puts it inside the blast radius.
        game.Monster.transform.position = new Vector3(3, 0, 6);
        var broken = false;
        game.Rock.OnDestruction += () => broken = true;
        game.Wait(1.1f);
        game.Fire();
        // The capture covers the detonation, so the effect line can be matched against the
        // explosion's own position.
        var printed = Printed(() => game.Wait(0.7f));
        var blast = Scene.Objects.Single(o => o.name == "Explosion").transform;
        Assert.Contains($"effect BlastVFX Trigger at {blast.position}", printed);
        Assert.Contains("sound Blast", printed);
        Assert.True(broken && !InScene("Rock"));
        Assert.InRange(game.Monster.Health, 0, 4);
        Assert.True(blast.GetComponent<Light>().intensity > 0);
        game.Wait(1);
        // The explosion is still growing after one second and is gone from the scene a second
        // after that.
        Assert.InRange(blast.localScale.x, 2, 3.5);
        game.Wait(1);
        Assert.False(InScene("Explosion"));
    }

    [Fact]
    public void BlastHitsThePlayer()
    {
        var game = new GameScene();
        game.Wait(1.1f);
        game.Fire();
        game.Wait(0.5f);
        // Force 5 x Size 4 over the 5.8 m from the vehicle to where the TNT met the rock.
        Assert.InRange(Health(game), 100 - 20 / 5.7f, 100 - 20 / 5.9f);
        // The blast happens ahead of the vehicle, so the knock-back shows up as negative z
        // velocity.
        Assert.True(game.Player.GetComponent<Rigidbody>().velocity.z < 0);
        Assert.NotEqual(Vector3.zero, ScreenShake.Instance.transform.localPosition);
        Assert.NotEqual(Vector3.zero, ScreenShake.Instance.UIShakeParent.anchoredPosition3D);
    }

    [Fact]
    public void RammingHurtsAndKnocks()
    {
        var game = new GameScene();
        game.Move(1);
        // Collects the volume of every glass-knock sound heard while driving forward for three
        // seconds.
        var knocks = Regex.Matches(Printed(() => game.Wait(3)), @"KnockOnGlass .* volume ([\d.]+)").Select(m => float.Parse(m.Groups[1].Value)).ToList();
        // The rock first, then the monster, faster: only the monster hurts, HitDamage 2 x speed.
        Assert.Equal(2, knocks.Count);
        Assert.True(knocks[1] > knocks[0]);
        // The health lost is checked against four times the louder knock's volume, within 0.1
        // either way.
        Assert.InRange(100 - Health(game), 4 * knocks[1] - 0.1f, 4 * knocks[1] + 0.1f);
    }

    [Fact]
    public void GameOverStopsTheVehicle()
    {
        var game = new GameScene();
        // With damage this high, one ram empties the health bar.
        game.Monster.HitDamage = 100;
        game.Move(1);
        game.Wait(3);
        Assert.Equal(0, Health(game));
        Assert.True(game.Player.GameOver.activeSelf);
        // At a depth of 0 the whole 2,800,000 m is still left to go.
        Assert.StartsWith("(That's just 2800000 m to go", game.Player.GoalLabel.text);
        game.Look(0, -5);
        game.Wait(2);
        // After game over, steering downward for two seconds changes neither the health nor the
        // depth.
        Assert.Equal((0, "0 m"), (Health(game), game.DepthMeter.text));
    }

    [Fact]
    public void SoundEffectsPlayByNameUnlessMuted()
    {
        new GameScene();
        var soundFX = Scene.Objects.Single(o => o.name == "SoundFX").GetComponent<SoundFX>();
        var source = soundFX.GetComponent<AudioSource>();
        soundFX.Muted = true;
        SoundFX.Play("RockBreak");
        Assert.False(source.isPlaying);
        soundFX.Muted = false;
        // An unknown name plays nothing, even while unmuted.
        SoundFX.Play("Unknown");
        Assert.False(source.isPlaying);
        SoundFX.Play("RockBreak");
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void RockBurst()
    {
        new GameScene();
        var printed = Printed(() => RockEffect.Instance.Trigger(new Vector3(1, -2, 3), 4));
        Assert.Contains($"effect RockVFX Trigger at {new Vector3(1, -2, 3)}, Radius 4", printed);
    }
}
