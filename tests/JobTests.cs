/*
 * Drives the game's scene through test-controlled frames and checks what the player sees and
 * holds. The constructor points persistent data at a new temporary directory and calls Start,
 * which builds the scene, runs one frame and caches the player's components and the main camera.
 * Each test sets input, flags or values, advances time with Host.Frame, and asserts on transforms,
 * inventory, HUD text and UI. Some waits use Thread.Sleep, so those steps depend on real elapsed
 * time as well as frame deltas.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

// One test a job, each through the scene and the frame loop. The scene is global, so the tests of
// this one class run one at a time.
public class JobTests
{
    /// <summary>
    /// Set by Start, so after a later Start these point at the rebuilt scene's objects.
    /// </summary>
    PlayerController player;
    WeaponManager weapons;
    Inventory inventory;
    Crafting crafting;
    Transform camera;

    public JobTests()
    {
        // xUnit makes a new instance for each test, so each test gets its own empty directory.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Start();
    }

    /// <summary>
    /// Calling this again mid-test rebuilds the scene and re-reads the references; tests use that
    /// to see a changed preference or a saved game take effect.
    /// </summary>
    void Start()
    {
        SceneBuilder.Build();
        Host.Frame(0.02f);
        player = Find<PlayerController>("Player");
        weapons = Find<WeaponManager>("Player");
        inventory = Find<Inventory>("Player");
        crafting = Find<Crafting>("Player");
        camera = Camera.main.transform;
    }

    static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    static void Drag(float x, float dx, float dy, float seconds = 0.16f)
    {
        // One moved touch at height 300. At x 900 it turns the view, while at x 100 it leaves the
        // yaw unchanged.
        Input.touches = new[] { new Touch { position = new Vector2(x, 300), deltaPosition = new Vector2(dx, dy), phase = TouchPhase.Moved } };
        Host.Frame(seconds);
    }

    // Waits out the weapon's cooldown, then presses the attack button facing the given yaw.
    void Attack(float yaw)
    {
        Thread.Sleep(1050);
        // The yaw picks the target: 0 the tree, 45 the rock, -45 the bush, 90 the mob and -135 the
        // berries.
        player.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        player.Attacking = true;
        Host.Frame(0.02f);
    }

    [Fact]
    public void MoveAlongTheYaw()
    {
        MovementController movement = Find<MovementController>("Player");
        player.transform.localRotation = Quaternion.Euler(0, 90, 0);
        movement.MOVING_FORWARDS = true;
        Host.Frame(0.2f);
        // At yaw 90, forward is +x, so 0.2 s of walking moves 1.0 along x and nothing along z.
        Assert.Equal(1.0f, player.transform.position.x, 3);
        Assert.Equal(0.0f, player.transform.position.z, 3);

        movement.Underwater = true;
        Host.Frame(0.2f);
        // The next 0.2 s underwater adds only 0.5, half the land rate.
        Assert.Equal(1.5f, player.transform.position.x, 3);

        movement.MOVING_FORWARDS = false;
        movement.MOVING_UP = true;
        Host.Frame(0.2f);
        Assert.Equal(1.35f, player.transform.position.y, 3);

        movement.Underwater = false;
        Host.Frame(0.2f);
        // With MOVING_UP still set, the height stays at 1.35 once out of the water, so rising
        // needs Underwater.
        Assert.Equal(1.35f, player.transform.position.y, 3);

        movement.Jump();
        Host.Frame(0.1f);
        // Jump plus 0.1 s lifts y from 1.35 to 2.2.
        Assert.Equal(2.2f, player.transform.position.y, 3);
    }

    [Fact]
    public void LookByDragScaledBySensitivity()
    {
        PlayerPrefs.SetInt("Sensitivity", (int)OptionsMeasure.High);
        Start();

        Drag(900, 5, -5);
        // On High, a drag of (5, -5) gives 15° of yaw and 15° of camera pitch, so a negative dy
        // pitches to a positive x angle.
        Assert.Equal(15.0f, player.transform.localEulerAngles.y, 0.01f);
        Assert.Equal(15.0f, camera.localEulerAngles.x, 0.01f);

        Drag(100, 5, -5);
        Assert.Equal(15.0f, player.transform.localEulerAngles.y, 0.01f);

        player.gameObject.SendMessage("LowerSensitivity");
        Drag(900, 5, 0);
        // After lowering, 5 px adds 3.75°, taking 15 to 18.75.
        Assert.Equal(18.75f, player.transform.localEulerAngles.y, 0.01f);

        player.gameObject.SendMessage("ResetSensitivity");
        Drag(900, 5, 0);
        // After a reset, 5 px adds 15° again: 18.75 + 15 = 33.75.
        Assert.Equal(33.75f, player.transform.localEulerAngles.y, 0.01f);

        // A fast swipe at 60 fps: the view keeps turning with it, and the pitch stops at 60° up.
        for (int i = 0; i < 20; i++)
        {
            float yaw = player.transform.localEulerAngles.y;
            Drag(900, 30, 30, 1 / 60f);
            Assert.True(player.transform.localEulerAngles.y > yaw);
        }
        Drag(900, 1, 30);
        // 300 is -60° as localEulerAngles reports it. Camera yaw stays 0 because turning goes to
        // the player.
        Assert.Equal(300.0f, camera.localEulerAngles.x, 0.01f);
        Assert.Equal(0.0f, camera.localEulerAngles.y, 0.01f);
    }

    [Fact]
    public void PickUpAndCycleWeapons()
    {
        Find<MovementController>("Player").MOVING_BACKWARDS = true;
        // 50 frames of 0.02 s walk backwards for one second, over the pickups.
        for (int i = 0; i < 50; i++)
            Host.Frame(0.02f);
        Assert.Equal(new[] { Weapon.None, Weapon.Axe, Weapon.Machete, Weapon.PickAxe }, weapons.Weapons);
        Assert.Equal(Weapon.PickAxe, weapons.SelectedWeapon);

        Input.keysUp.Add(KeyCode.N);
        Host.Frame(0.02f);
        // Releasing N steps back one place in the list, from PickAxe to Machete.
        Assert.Equal(Weapon.Machete, weapons.SelectedWeapon);
        Assert.True(weapons.WeaponsObject.FindChild("Machete").gameObject.activeSelf);
        Assert.False(weapons.WeaponsObject.FindChild("PickAxe").gameObject.activeSelf);

        Thread.Sleep(500);
        for (int i = 0; i < 2; i++)
        {
            Input.touches = new[] { new Touch { position = new Vector2(1200, 60), phase = TouchPhase.Began } };
            Host.Frame(0.02f);
            // Both taps leave PickAxe selected: the first steps forward from Machete, the second
            // changes nothing.
            Assert.Equal(Weapon.PickAxe, weapons.SelectedWeapon);
        }
    }

    [Fact]
    public void GatherWithTheAxe()
    {
        GameObject tree = GameObject.Find("Tree");
        HUDMessage hud = Find<HUDMessage>("HUD Message");
        player.Attacking = true;
        Host.Frame(0.02f);
        // Attacking with no weapon leaves the tree at full health.
        Assert.Equal(100.0f, tree.GetComponent<Tree>().Health);

        weapons.AddWeapon(Weapon.Axe);
        for (int hits = 0; hits < 5; hits++)
            Attack(0);
        // Five axe hits remove the tree, which tests false as a destroyed Unity object.
        Assert.False(tree);
        Assert.Equal(75.0f, player.Energy);
        Assert.Single(Find<TerrainGenerator>("Terrain Generator").FelledTrees);

        // One of the dropped logs, then a swing within the cooldown.
        Attack(0);
        player.Attacking = true;
        Host.Frame(0.02f);
        Assert.Equal(1, inventory.GetNumItemsOfType(Item.Log));
        Assert.Equal("Picked up log", hud.Text);
        // Picking up the log and swinging within the cooldown cost no energy.
        Assert.Equal(75.0f, player.Energy);

        // One hit is left to each of the rock, the bush and the mob.
        Find<Rocks>("Rocks").Health = 8;
        Attack(45);
        Find<Bush>("Bush").Health = 20;
        Attack(-45);
        Mob mob = Find<Mob>("Mob");
        mob.Health = 8;
        // With energy at 10, the mob hit leaves 5 and triggers the low-energy message.
        player.Energy = 10;
        Attack(90);
        Assert.Equal(4, inventory.GetNumItemsOfType(Item.Stone));
        Assert.Equal(6, inventory.GetNumItemsOfType(Item.Stick));
        Assert.Equal(6, inventory.GetNumItemsOfType(Item.Leaf));
        Assert.True(mob.Dead);
        // The dead mob stays in the scene.
        Assert.True(mob.gameObject);
        Assert.Equal(5.0f, player.Energy);
        Assert.StartsWith("You are low on energy", hud.Text);

        Attack(-135);
        // Eating the berries refills energy to 100 and removes them.
        Assert.Equal(100.0f, player.Energy);
        Assert.Equal("You eat some berries", hud.Text);
        Assert.False(GameObject.Find("Berries"));
    }

    [Fact]
    public void HealthAndEnergyComeBackEveryTenSeconds()
    {
        player.Health = 50;
        player.Energy = 50;
        Host.Frame(9.9f);
        // 9.9 s is short of the ten-second tick, so nothing changes yet.
        Assert.Equal(50.0f, player.Health);

        Host.Frame(0.2f);
        Host.Frame(0.02f);
        Assert.Equal(51.0f, player.Health);
        Assert.Equal(50.5f, player.Energy);
        // The bars show value divided by 100: 51 gives 0.51 and 50.5 gives 0.505.
        Assert.Equal(0.51f, Find<UISlider>("Health Bar").sliderValue, 3);
        Assert.Equal(0.505f, Find<UISlider>("Energy Bar").sliderValue, 3);
    }

    [Fact]
    public void MobHurtsAndKillsThePlayer()
    {
        player.transform.position = new Vector3(3, 1, 0);
        player.Health = 40;
        Host.Frame(0.02f);
        Host.Frame(0.02f);
        // Two frames next to the mob take 40 down to 20.
        Assert.Equal(20.0f, player.Health);
        Assert.True(Find<GUITexture>("DamageIndicator").enabled);
        Assert.False(player.Dead);

        // A real second must pass before the mob's next hit, which brings health to 0.
        Thread.Sleep(1000);
        Host.Frame(0.02f);
        Assert.True(player.Dead);
        Assert.Equal(0.0f, player.Health);
        Assert.True(Find<UIManager>("UI Root").WindowOpen());
        Assert.True(camera.GetComponent<GrayscaleEffect>().enabled);

        weapons.AddWeapon(Weapon.Axe);
        Attack(90);
        // A dead player's attack leaves the mob untouched.
        Assert.Equal(100.0f, Find<Mob>("Mob").Health);
        Drag(900, 5, 0);
        // Dragging no longer turns the view, so the yaw stays at the 90 set by Attack.
        Assert.Equal(90.0f, player.transform.localEulerAngles.y, 0.01f);
    }

    // Fills the bag for a Fire and crafts it looking down at the terrain.
    void CraftFire()
    {
        inventory.AddToBag(Item.Stick, 6);
        inventory.AddToBag(Item.Stone, 4);
        inventory.AddToBag(Item.Leaf, 6);
        Assert.True(crafting.CanBeCrafted(Craftable.Fire));
        // Pitching the camera 40° down aims the build at the terrain; the test before calling this
        // got "Too far to build" without the pitch.
        camera.localRotation = Quaternion.Euler(40, 0, 0);
        crafting.Craft(Craftable.Fire);
        Host.Frame(0.02f);
    }

    [Fact]
    public void CraftAFireOnTheTile()
    {
        Assert.False(crafting.CanBeCrafted(Craftable.Fire));
        // The three ingredients are the sticks, stones and leaves that CraftFire adds.
        Assert.Equal(3, crafting.GetIngredientsForItem(Craftable.Fire).Count);

        player.transform.localRotation = Quaternion.Euler(0, 180, 0);
        crafting.Craft(Craftable.Fire);
        Assert.Equal("Too far to build", Find<HUDMessage>("HUD Message").Text);

        CraftFire();
        Transform tile = GameObject.Find("Terrain Tile").transform;
        Assert.Equal("Fire", tile.GetChild(0).gameObject.name);
        // With the player facing 180, the fire lands on the -z side, about 2.1 away.
        Assert.Equal(-2.1f, tile.GetChild(0).position.z, 1);
        Assert.Equal(0, inventory.GetNumItemsOfType(Item.Stick));
        Assert.Equal(0, inventory.GetNumItemsOfType(Item.Stone));
        // Crafting uses up exactly the counts CraftFire added.
        Assert.Equal(0, inventory.GetNumItemsOfType(Item.Leaf));
    }

    [Fact]
    public void SaveAndLoadAtTheNextStart()
    {
        // A culture with a decimal comma, as on many devices.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        weapons.AddWeapon(Weapon.Axe);
        weapons.AddWeapon(Weapon.PickAxe);
        CraftFire();
        Vector3 fire = GameObject.Find("Terrain Tile").transform.GetChild(0).position;
        // The save is written under the temporary directory that the next Start reads from.
        player.Save();

        Start();
        Assert.Equal(new[] { Weapon.None, Weapon.Axe, Weapon.PickAxe }, weapons.Weapons);
        // After loading, Axe is selected, not the last-added PickAxe.
        Assert.Equal(Weapon.Axe, weapons.SelectedWeapon);
        Transform tile = GameObject.Find("Terrain Tile").transform;
        Assert.Equal(1, tile.childCount);
        Assert.Equal("Fire", tile.GetChild(0).gameObject.name);
        // The fire's position survives the decimal-comma culture to within 0.001.
        Assert.Equal(0.0f, Vector3.Distance(fire, tile.GetChild(0).position), 3);
        // Setting the invariant culture again keeps the German culture from reaching later tests.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    }
}
