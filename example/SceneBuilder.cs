/*
 * Builds the scene in code. Host.Clear first empties any earlier scene, Make creates each object
 * by name at a world position under an optional parent, Box adds a tag and a BoxCollider that
 * raycasts can hit, and Prefab makes an object inactive so that Instantiate can copy it. The
 * scripts and Program reach these objects through GameObject.Find and tags, so names and tags must
 * stay as written. No script runs here; Awake and Start come with the first Host.Frame.
 */
using UnityEngine;

// The game's scene, built in code as Unity would load it: the objects that the scripts look up by
// name, wired as in the editor. The example and the tests start from it.
public static class SceneBuilder
{
    public static void Build()
    {
        Host.Clear();

        GameObject player = Make("Player", null, new Vector3(0, 1, 0));
        player.AddComponent<Rigidbody>();
        player.AddComponent<CharacterController>();
        player.AddComponent<AudioSource>();
        player.AddComponent<MovementController>();
        player.AddComponent<Inventory>();
        player.AddComponent<Crafting>();
        GameObject weapons = Make("Weapons", player, new Vector3(0.3f, 0.6f, 0.5f));
        player.AddComponent<WeaponManager>().WeaponsObject = weapons.transform;
        // Named like the pickups made last; GameObject.Find returns the first active match in
        // creation order, so while these stay active they are found first.
        Make("Axe", weapons, weapons.transform.position);
        Make("Machete", weapons, weapons.transform.position);
        Make("PickAxe", weapons, weapons.transform.position);

        GameObject camera = Make("Main Camera", player, new Vector3(0, 1.8f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        PlayerController controller = player.AddComponent<PlayerController>();
        controller.ArmsModel = Make("Arms", camera, camera.transform.position);
        controller.ArmsModel.AddComponent<Animation>();
        controller.ChoppingWoodChips = Prefab(Make("Wood Chips", null, Vector3.zero));
        controller.ChoppingBushLeaves = Prefab(Make("Bush Leaves", null, Vector3.zero));
        controller.Blood = Prefab(Make("Blood", null, Vector3.zero));
        controller.SwooshClip = new AudioClip();
        // The player takes the MouseX axis and the camera the MouseY axis, as Status reads yaw
        // from the player and pitch from the camera.
        player.AddComponent<TouchLook>().axes = TouchLook.RotationAxes.MouseX;
        player.AddComponent<MouseLook>();

        camera.AddComponent<TouchLook>().axes = TouchLook.RotationAxes.MouseY;
        camera.AddComponent<MouseLook>();
        camera.AddComponent<GrayscaleEffect>().enabled = false;

        Make("UI Root", null, Vector3.zero).AddComponent<UIManager>();
        Make("HUD Message", null, Vector3.zero).AddComponent<HUDMessage>();
        Make("Health Bar", null, Vector3.zero).AddComponent<UISlider>();
        Make("Energy Bar", null, Vector3.zero).AddComponent<UISlider>();
        GameObject indicator = Make("DamageIndicator", null, Vector3.zero);
        indicator.AddComponent<GUITexture>().enabled = false;
        indicator.AddComponent<DamageIndicator>();
        Make("Sound - Chop Bush", null, Vector3.zero).AddComponent<AudioSource>();

        // The next-weapon button sits in the lower right corner of the 1280 x 720 screen.
        GameObject button = Make("Next Weapon Button", null, Vector3.zero);
        // The right edge is open, so tap 1200 60 falls inside and tap 1260 60 does not.
        button.AddComponent<GUITexture>().pixelInset = new Rect(1160, 20, 100, 100);
        button.AddComponent<NextWeaponButton>();

        GameObject terrain = Make("Terrain Generator", null, Vector3.zero);
        terrain.AddComponent<TerrainGenerator>();
        // A 200 by 2 by 200 box centred at y -1, so its top lies at y 0; as a child of Terrain
        // Generator, it is the tile that Terrain Generator's Start passes to Crafting.
        Box("Terrain Tile", "Terrain", terrain, new Vector3(0, -1, 0), new Vector3(200, 2, 200));

        // Around the player at 4 units, by bearing: Tree 0, Rocks 45, Mob 90, Bush -45, Log -90,
        // Berries -135; the weapons lie behind it, 2, 3 and 4 units away.
        Box("Tree", "Tree", null, new Vector3(0, 2, 4), new Vector3(1, 4, 1)).AddComponent<Tree>().LogPrefab =
            Prefab(Box("Log", "Log", null, Vector3.zero, new Vector3(1, 1, 1)));
        // 2.83 is about 4 × 0.707, so the diagonal objects also lie 4 units out.
        Box("Rocks", "Rocks", null, new Vector3(2.83f, 1, 2.83f), new Vector3(1.5f, 2, 1.5f)).AddComponent<Rocks>();
        Box("Mob", "Mob", null, new Vector3(4, 1, 0), new Vector3(1, 2, 1)).AddComponent<Mob>();
        Box("Bush", "Bush", null, new Vector3(-2.83f, 1, 2.83f), new Vector3(1.5f, 2, 1.5f)).AddComponent<Bush>();
        Box("Log", "Log", null, new Vector3(-4, 1.5f, 0), new Vector3(1, 1, 1));
        Box("Berries", "Berries", null, new Vector3(-2.83f, 1.5f, -2.83f), new Vector3(1, 1, 1));
        // From the player at 0,1,0 the axe lies about 2.06 units away, beyond WeaponPickup's 1.5,
        // so stepping back brings it in reach.
        Make("Axe", null, new Vector3(0, 0.5f, -2)).AddComponent<WeaponPickup>().Weapon = Weapon.Axe;
        Make("Machete", null, new Vector3(0, 0.5f, -3)).AddComponent<WeaponPickup>().Weapon = Weapon.Machete;
        Make("PickAxe", null, new Vector3(0, 0.5f, -4)).AddComponent<WeaponPickup>().Weapon = Weapon.PickAxe;
    }

    static GameObject Make(string name, GameObject parent, Vector3 position)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        // The parent is set after the position and keeps the world position, so positions passed
        // to Make are world coordinates.
        if (parent != null)
            g.transform.parent = parent.transform;
        return g;
    }

    static GameObject Box(string name, string tag, GameObject parent, Vector3 position, Vector3 size)
    {
        GameObject g = Make(name, parent, position);
        g.tag = tag;
        g.AddComponent<BoxCollider>().size = size;
        return g;
    }

    // An inactive object stands for a prefab asset.
    static GameObject Prefab(GameObject g)
    {
        // Inactive objects get no script calls and are skipped by GameObject.Find and raycasts.
        g.SetActive(false);
        return g;
    }
}
