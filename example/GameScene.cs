using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.VFX;

/// <summary>
/// The host's part: builds what the game's scene file holds, feeds input as the input system
/// sends it and runs the frames, 60 a second.
/// </summary>
public class GameScene
{
    public readonly Player Player;
    public readonly RectTransform[] HPParts = new RectTransform[4];
    public readonly RectTransform AmmoFills;
    public readonly TextMeshProUGUI DepthMeter;
    public readonly Destructible Rock;
    public readonly Monster Monster;

    public GameScene()
    {
        // The HUD, which the screen shake moves.
        var hud = Ui("HUD", null, 1920, 1080);
        var hpBar = Ui("HPBar", hud, 100, 100, typeof(HPBar)).GetComponent<HPBar>();
        for (var i = 0; i < HPParts.Length; i++)
            HPParts[i] = Ui("Part", Ui("Slot", hpBar.transform, 20, 100), 20, 100, typeof(ProceduralImage));
        Serialize(hpBar, "parts", HPParts);
        var ammoBar = Ui("AmmoBar", hud, 200, 20, typeof(AmmoBar)).GetComponent<AmmoBar>();
        AmmoFills = Ui("Fills", ammoBar.transform, 200, 20);
        Serialize(ammoBar, "fillsParent", AmmoFills);
        Serialize(ammoBar, "bordersParent", Ui("Borders", ammoBar.transform, 200, 20));
        ammoBar.FillPrefab = Ui("Fill", null, 16, 20, typeof(ProceduralImage));
        Ui("Recharge", ammoBar.FillPrefab, 16, 0, typeof(ProceduralImage));
        ammoBar.BorderPrefab = Ui("Border", null, 16, 20, typeof(ProceduralImage));
        var depthMeter = Ui("DepthMeter", hud, 200, 40, typeof(DepthMeter)).GetComponent<DepthMeter>();
        DepthMeter = depthMeter.GetComponent<TextMeshProUGUI>();
        DepthMeter.text = "0 m";
        var gameOver = Ui("GameOver", hud, 800, 400).gameObject;
        gameOver.SetActive(false);

        // The TNT and its blast: prefabs, outside the scene.
        var explosion = new GameObject("Explosion", typeof(Explosion), typeof(Rigidbody), typeof(SphereCollider)).GetComponent<Explosion>();
        explosion.TriggerSound = Clip("Blast");
        explosion.GetComponent<SphereCollider>().isTrigger = true;
        var tnt = new GameObject("TNT", typeof(Explosive), typeof(Rigidbody), typeof(SphereCollider));
        tnt.GetComponent<SphereCollider>().radius = 0.25f;
        var explosive = tnt.GetComponent<Explosive>();
        (explosive.PayloadForce, explosive.PayloadSpeed, explosive.PayloadSize, explosive.Explosion) = (5, 1, 4, explosion);

        // The vehicle, its weapon just ahead of its hull and the camera in its cockpit.
        var vehicle = new GameObject("Vehicle", typeof(Player), typeof(SphereCollider), typeof(Engine));
        vehicle.GetComponent<SphereCollider>().radius = 1;
        var body = vehicle.GetComponent<Rigidbody>();
        (body.mass, body.drag, body.angularDrag) = (10, 0.5f, 2);
        vehicle.GetComponent<AudioSource>().clip = Clip("EngineHum");
        var weapon = Make("TNTWeapon", vehicle.transform, new Vector3(0, 0, 1.6f), typeof(TNTWeapon)).GetComponent<TNTWeapon>();
        (weapon.Projectile, weapon.AmmoBar, weapon.AmmoColor, weapon.FireSound) = (tnt, ammoBar, new Color(1, 0.5f, 0.1f), Clip("Throw"));
        Make("Camera", vehicle.transform, Vector3.zero, typeof(ScreenShake)).GetComponent<ScreenShake>().UIShakeParent = hud;
        Player = vehicle.GetComponent<Player>();
        Player.Weapons = new Weapon[] { weapon };
        (Player.Engine, Player.HPBar, Player.AmmoBar, Player.GameOver) = (vehicle.GetComponent<Engine>(), hpBar, ammoBar, gameOver);
        Player.DepthLabel = Ui("DepthLabel", gameOver.transform, 800, 60, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        Player.GoalLabel = Ui("GoalLabel", gameOver.transform, 800, 60, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        Player.Reticle = Ui("Reticle", hud, 32, 32);
        Player.KnockOnGlass = Clip("KnockOnGlass");
        depthMeter.Player = vehicle.transform;

        // Effects and sounds.
        var weaponEffects = new GameObject("WeaponEffects", typeof(WeaponEffects));
        weaponEffects.GetComponent<WeaponEffects>().vfx = Make("BlastVFX", weaponEffects.transform, Vector3.zero, typeof(VisualEffect)).GetComponent<VisualEffect>();
        var rockEffect = new GameObject("RockEffect", typeof(RockEffect));
        rockEffect.GetComponent<RockEffect>().vfx = Make("RockVFX", rockEffect.transform, Vector3.zero, typeof(VisualEffect)).GetComponent<VisualEffect>();
        var soundFX = new GameObject("SoundFX", typeof(SoundFX));
        Serialize(soundFX.GetComponent<SoundFX>(), "SoundClips", new[] { Clip("RockBreak") });

        // What lies ahead in the rock: a boulder, and a monster behind it.
        Rock = Make("Rock", null, new Vector3(0, 0, 8), typeof(Destructible), typeof(SphereCollider)).GetComponent<Destructible>();
        Rock.GetComponent<SphereCollider>().radius = 2;
        Rock.ForceNeeded = 5;
        // The scene hands the rock's break on to the rock burst and its sound.
        Rock.OnDestruction = () => {
            RockEffect.Instance.Trigger(Rock.transform.position, 2);
            SoundFX.Play("RockBreak");
        };
        Monster = Make("Monster", null, new Vector3(0, 0, 20), typeof(Monster), typeof(SphereCollider)).GetComponent<Monster>();
        Monster.GetComponent<SphereCollider>().radius = 1.5f;
        Monster.HitDamage = 2;

        Scene.Load(vehicle, hud.gameObject, weaponEffects, rockEffect, soundFX, Rock.gameObject, Monster.gameObject);
        // The first frame starts everything, and the dive is on screen.
        Wait(1f / 60);
    }

    public void Move(float thrust) => Player.MoveInput(new InputAction.CallbackContext(InputActionPhase.Performed, new Vector2(0, thrust)));

    public void Look(float x, float y) => Player.LookInput(new InputAction.CallbackContext(InputActionPhase.Performed, new Vector2(x, y)));

    /// <summary>A button press: started, performed and canceled, as the input system sends them.</summary>
    public void Fire()
    {
        foreach (var phase in new[] { InputActionPhase.Started, InputActionPhase.Performed, InputActionPhase.Canceled })
            Player.FireInput(new InputAction.CallbackContext(phase, 1f));
    }

    public void Wait(float seconds)
    {
        for (var frame = 0; frame < MathF.Round(seconds * 60); frame++)
            Scene.Frame(1f / 60);
    }

    /// <summary>How full a bar part is, against its parent.</summary>
    public static float Fill(RectTransform part) => part.sizeDelta.y / ((RectTransform)part.parent).rect.size.y;

    /// <summary>The ammo pips as shown: full, empty, or the recharging one with its progress.</summary>
    public string AmmoPips => string.Concat(Enumerable.Range(0, AmmoFills.childCount).Select(i => {
        var fill = (RectTransform)AmmoFills.GetChild(i);
        var recharge = (RectTransform)fill.GetChild(0);
        if (recharge.gameObject.activeSelf)
            return $"({100 * Fill(recharge):0}%)";
        return fill.GetComponent<ProceduralImage>().enabled ? "#" : ".";
    }));

    private static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var gameObject = new GameObject(name, components);
        gameObject.transform.SetParent(parent, false);
        gameObject.transform.localPosition = position;
        return gameObject;
    }

    private static RectTransform Ui(string name, Transform parent, float width, float height, params Type[] components)
    {
        var rect = (RectTransform)Make(name, parent, Vector3.zero, components.Append(typeof(RectTransform)).ToArray()).transform;
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    private static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>Sets a private serialized field, as loading the scene file does.</summary>
    private static void Serialize(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
