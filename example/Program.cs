// The start: the host's part for the game's scripts on the Unity stand-in (stubs/UnityEngine). It
// builds the menu (build index 0) and the map (build index 1) in code, as the Unity scenes would
// hold them, reads one command a line from standard input and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text: Start builds the menu through Engine, and Main hands each input line
/// to Run. Run advances frames, sets input, prints the scene tree or calls pointer handlers on one
/// named active object. Engine state is static and shared, so Start must run before the first Run,
/// and calling it again starts over.
/// </summary>
public static class Program
{
    /// <summary>
    /// Layer of both entry walls; the zombie prefab's mask 1 &lt;&lt; 8 = 256 selects only this
    /// layer, so the two change together.
    /// </summary>
    private const int WallLayer = 8;
    /// <summary>
    /// One hover clip shared by every ButtonEffects in both scenes: 4410 samples at 44100 Hz make
    /// 0.1 s of mono sound.
    /// </summary>
    private static readonly AudioClip _hover = AudioClip.Create("Hover", 4410, 1, 44100, false);
    /// <summary>
    /// Shared click clip, 11025 samples at 44100 Hz or 0.25 s; the entry walls' AudioSource also
    /// plays it.
    /// </summary>
    private static readonly AudioClip _click = AudioClip.Create("Click", 11025, 1, 44100, false);

    public static void Main()
    {
        Start();
        string line;
        // The quit check comes first, so no further line is read once a script sets Engine.quit.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    public static void Start()
    {
        // Reset also clears the scene table, so the builders must be registered after it and
        // before Load.
        Engine.Reset();
        Engine.scenes[0] = BuildMenu;
        Engine.scenes[1] = BuildMap;
        // The menu is built at once without a frame; scripts get Start on the first frame of a
        // later wait.
        Engine.Load(0);
    }

    /// <summary>
    /// Runs one command and returns what it prints.
    /// </summary>
    public static string Run(string line)
    {
        // At most three parts, so everything after the second word stays one piece: type
        // InputField hello there gives the field hello there.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # print nothing, so command scripts can carry notes.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return "";
        }
        // A missing word (IndexOutOfRangeException) or a bad number (FormatException) becomes one
        // printed line instead of ending the loop; exceptions inside scripts never arrive here,
        // since Engine.Send writes them to standard error.
        try
        {
            switch (words[0])
            {
                case "wait":
                    // Seconds become frames at 60 per second, rounded: wait 0.5 runs 30 frames,
                    // wait 0.005 gives 0.3 and runs none, and so does a negative time.
                    for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0 && !Engine.quit; i--)
                    {
                        Engine.Frame();
                    }
                    return "";
                case "press":
                case "release":
                    Input.Hold(words[1], words[0] == "press");
                    return "";
                case "axis":
                    Input.SetAxis(words[1], Number(words[2]));
                    return "";
                case "mouse":
                    Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f);
                    return "";
                case "screen":
                    return PrintScreen();
            }
            // The remaining commands name an object. Find sees only active objects, in creation
            // order, so a button on a hidden panel gives the no active object line, and with the
            // settings panel shown, BACK means that panel's button.
            GameObject target = GameObject.Find(words[1]);
            if (target == null)
            {
                return "no active object " + words[1] + "\n";
            }
            var pointer = new PointerEventData();
            switch (words[0])
            {
                case "click":
                    // Calls every component that implements the handler, in the order the
                    // components were added; on a MakeButton button that puts Button before
                    // ButtonEffects.
                    Array.ForEach(target.GetComponents<IPointerClickHandler>(), h => h.OnPointerClick(pointer));
                    return "";
                case "hover":
                    Array.ForEach(target.GetComponents<IPointerEnterHandler>(), h => h.OnPointerEnter(pointer));
                    return "";
                case "leave":
                    Array.ForEach(target.GetComponents<IPointerExitHandler>(), h => h.OnPointerExit(pointer));
                    return "";
                case "type":
                    // With no third word the field is cleared; an object without an InputField
                    // gives null here, and the NullReferenceException is printed by the catch
                    // below.
                    target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    return "";
            }
            return "unknown command " + words[0] + "\n";
        }
        catch (Exception e)
        {
            return e.GetType().Name + ": " + e.Message + "\n";
        }
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses the same under every locale.
    /// </summary>
    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static string PrintScreen()
    {
        var text = new StringBuilder(FormattableString.Invariant($"scene {SceneManager.GetActiveScene().buildIndex} timeScale {Time.timeScale} fullScreen {Screen.fullScreen}\n"));
        // The menu scene has no MainCamera, so there this is null and no object gets a position.
        GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
        // Roots are objects without a parent, in creation order; only active ones are returned, so
        // the inactive Prefabs holder and its contents never appear.
        foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
        {
            Print(text, root, 0, camera);
        }
        return text.ToString();
    }

    /// <summary>
    /// One line per object, indented two spaces per level, naming only the parts the object has,
    /// then its active children.
    /// </summary>
    private static void Print(StringBuilder text, Transform transform, int depth, GameObject camera)
    {
        GameObject g = transform.gameObject;
        text.Append(' ', depth * 2).Append(g.name);
        Text label = g.GetComponent<Text>();
        Image image = g.GetComponent<Image>();
        Selectable selectable = g.GetComponent<Selectable>();
        Toggle toggle = g.GetComponent<Toggle>();
        AudioSource audio = g.GetComponent<AudioSource>();
        text.Append(label != null ? " \"" + label.text + "\"" : "");
        // 0.## prints the opaque fade image as alpha 1 and a half-faded one as alpha 0.5.
        text.Append(image != null ? FormattableString.Invariant($" alpha {image.color.a:0.##}") + (image.sprite != null ? " picture " + image.sprite.name : "") : "");
        text.Append(selectable != null ? (selectable.interactable ? " interactable" : " disabled") : "");
        text.Append(toggle != null ? (toggle.isOn ? " on" : " off") : "");
        text.Append(audio != null && audio.isPlaying ? " playing" : "").Append(audio != null && audio.mute ? " muted" : "");
        // Only the x scale is printed, and only when the scale differs from one by more than
        // Vector3's == tolerance, about 0.00001.
        text.Append(transform.localScale != Vector3.one ? FormattableString.Invariant($" scale {transform.localScale.x:0.###}") : "");
        // Only colliders and objects tagged Player or Enemy get a position, heading and pixel, and
        // only when a main camera was found.
        if (camera != null && (g.GetComponent<Collider>() != null || g.CompareTag("Player") || g.CompareTag("Enemy")))
        {
            Vector3 pixel = camera.GetComponent<Camera>().WorldToScreenPoint(transform.position);
            // Degrees about y from +z: forward (0, 0, 1) gives 0, (1, 0, 0) gives 90, (-1, 0, 0)
            // gives -90, (0, 0, -1) gives 180.
            double facing = Math.Atan2(transform.forward.x, transform.forward.z) * 180 / Math.PI;
            text.Append(FormattableString.Invariant($" at {transform.position} facing {facing:0} pixel ({pixel.x:0}, {pixel.y:0})"));
        }
        text.Append('\n');
        for (int i = 0; i < transform.childCount; i++)
        {
            // An inactive child is skipped with its whole subtree, matching what Find can reach.
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                Print(text, transform.GetChild(i), depth + 1, camera);
            }
        }
    }

    /// <summary>
    /// Every object starts active at (x, 0, z) relative to its parent, or in world space when
    /// parent is null, and joins the scene under construction.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0f, float z = 0f, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent?.transform, false);
        g.transform.localPosition = new Vector3(x, 0f, z);
        return g;
    }

    private static Text Label(GameObject parent, string name, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static void Box(GameObject g, float x, float z, bool trigger)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(x, 2f, z);
        box.isTrigger = trigger;
    }

    /// <summary>
    /// Called last in both scene builders, so the image is the canvas's last child; it starts
    /// opaque black.
    /// </summary>
    private static void Fade(GameObject canvas)
    {
        GameObject fade = Make("FadeImage", canvas);
        fade.AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        fade.AddComponent<FadeCode>();
    }

    private static Button MakeButton(string name, GameObject panel)
    {
        GameObject g = Make(name, panel, tag: "Button");
        Button button = g.AddComponent<Button>();
        g.AddComponent<AudioSource>();
        ButtonEffects effects = g.AddComponent<ButtonEffects>();
        effects.onSelect = _hover;
        effects.onClick = _click;
        return button;
    }

    /// <summary>
    /// A click first calls ChangeMenuState(true) and then the MenuController with the state name,
    /// since listeners run in the order added.
    /// </summary>
    private static Button MenuButton(string name, GameObject panel, GameObject next, MenuController menu, string state)
    {
        Button button = MakeButton(name, panel);
        ButtonEffects effects = button.GetComponent<ButtonEffects>();
        effects.menuChangeGO1 = panel;
        effects.menuChangeGO2 = next;
        button.onClick.AddListener(() => effects.ChangeMenuState(true));
        button.onClick.AddListener(() => menu.changeMenuState(state));
        return button;
    }

    private static Toggle MakeToggle(GameObject panel, string name, bool on)
    {
        Toggle toggle = Make(name, panel, tag: "Toggle").AddComponent<Toggle>();
        toggle.isOn = on;
        return toggle;
    }

    /// <summary>
    /// Child 0 a caption, child 1 the placeholder that holds the default, child 2 the typed text.
    /// </summary>
    private static InputField Field(GameObject panel, string name, string caption, string placeholder)
    {
        GameObject g = Make(name, panel, tag: "InputField");
        Label(g, "Caption", caption);
        Label(g, "Placeholder", placeholder);
        InputField field = g.AddComponent<InputField>();
        field.textComponent = Label(g, "Text", "");
        return field;
    }

    /// <summary>
    /// Scene 0: a GameController root, then a Canvas with three panels and, last, the fade image.
    /// </summary>
    private static void BuildMenu()
    {
        GameController game = Make("GameController").AddComponent<GameController>();
        GameObject canvas = Make("Canvas");
        MenuController menu = canvas.AddComponent<MenuController>();
        GameObject main = Make("MainMenu", canvas);
        GameObject settings = Make("SettingsMenu", canvas);
        GameObject options = Make("OptionsMenu", canvas);

        // The main menu's buttons stay locked until the fade in is done.
        MenuButton("PLAY", main, settings, menu, "SETTINGS").interactable = false;
        MenuButton("OPTIONS", main, options, menu, "OPTIONS").interactable = false;
        Button quit = MakeButton("QUIT", main);
        quit.interactable = false;
        quit.onClick.AddListener(game.QuitApplication);

        // The three arrays run in parallel by index: CITY pairs with CityPicture and true, FOREST
        // with ForestPicture and false.
        MapSelection maps = Make("MapSelection", settings).AddComponent<MapSelection>();
        maps.mapScreenshot = new[] { new Sprite { name = "CityPicture" }, new Sprite { name = "ForestPicture" } };
        maps.mapNames = new[] { "CITY", "FOREST" };
        maps.canAcessMap = new[] { true, false };
        Make("MapImage", settings).AddComponent<Image>();
        Label(settings, "MapNameText", "");
        Label(settings, "NotAvailableSet", "NOT AVAILABLE");
        MakeButton("NEXT", settings).onClick.AddListener(() => maps.ChangeIndex(true));
        MakeButton("PREVIOUS", settings).onClick.AddListener(() => maps.ChangeIndex(false));
        // The type command finds these fields by name with GameObject.Find, so names must stay
        // unique among active objects.
        Field(settings, "InputField", "ZOMBIES PER WAVE", "2");
        Field(settings, "InputField2", "WAVES", "3");
        InputField added = Field(settings, "InputField3", "ZOMBIES ADDED PER WAVE", "1");
        MakeToggle(settings, "AddZombiesToggle", true).onValueChanged.AddListener(on => added.interactable = on);
        Button begin = MakeButton("BEGIN", settings);
        // Listeners run in the order added: UpdateValues, then setUpChangingScenesBool(true), then
        // LoadNewMap.
        begin.onClick.AddListener(game.UpdateValues);
        begin.onClick.AddListener(() => game.setUpChangingScenesBool(true));
        begin.onClick.AddListener(maps.LoadNewMap);
        MenuButton("BACK", settings, main, menu, "MAINMENU");

        // Starts off, matching the Screen.fullScreen false that Engine.Reset sets.
        MakeToggle(options, "FullscreenToggle", false);
        MakeToggle(options, "SoundToggle", true);
        MenuButton("BACK", options, main, menu, "MAINMENU");
        // Hidden after their children are built, so at start only MainMenu's buttons can be found.
        settings.SetActive(false);
        options.SetActive(false);
        Fade(canvas);
    }

    /// <summary>
    /// Every gun sits at local (0.4, 0, 0.6) under its parent with reloadTime 1, extraMags 2 and
    /// spread 0.01; only type, damage, rate of fire, magazine size and prefabs differ.
    /// </summary>
    private static GameObject Gun(string name, GameObject parent, int type, float damage, float rateOfFire, float maxAmmo, GameObject bullet, GameObject casing)
    {
        GameObject g = Make(name, parent, 0.4f, 0.6f, "Gun");
        GunController gun = g.AddComponent<GunController>();
        gun.gunType = type;
        gun.damage = damage;
        gun.rateOfFire = rateOfFire;
        gun.maxAmmo = maxAmmo;
        gun.reloadTime = 1f;
        gun.extraMags = 2f;
        gun.spreadValue = 0.01f;
        gun.bulletPrefab = bullet;
        gun.bulletCapsule = casing;
        g.AddComponent<GunTimer>();
        g.AddComponent<Animator>();
        Make("Muzzle", g, 0f, 0.5f);
        Make("Flash", g).AddComponent<ParticleSystem>();
        Make("CasingPoint", g, 0.2f);
        Make("Model", g);
        return g;
    }

    /// <summary>
    /// Child 0 the point zombies make for, child 1 the planks, child 5 the zone whose child 1 lies
    /// inside, clear of the wall's trigger.
    /// </summary>
    private static void Wall(string name, float x)
    {
        // Both walls stand at z 10, so ZoneOutside lies at z 11 on the side zombies come from and
        // ZoneInside at z 4 on the player's side.
        GameObject wall = Make(name, null, x, 10f, "EntryWall");
        wall.layer = WallLayer;
        Box(wall, 4f, 6f, true);
        wall.AddComponent<AudioSource>().clip = _click;
        wall.AddComponent<GunTimer>();
        WallCode code = wall.AddComponent<WallCode>();
        code.Health = 1f;
        code.GainPerPlankFixed = 10;
        // Keep the order of these Make calls; it gives the child indexes in the summary: Target 0,
        // Planks 1, LeftPost 2, RightPost 3, Sill 4, Zone 5.
        Make("Target", wall, 0f, 1f);
        Make("Plank", Make("Planks", wall));
        Make("LeftPost", wall, -2f);
        Make("RightPost", wall, 2f);
        Make("Sill", wall);
        GameObject zone = Make("Zone", wall);
        Make("ZoneOutside", zone, 0f, 1f);
        Make("ZoneInside", zone, 0f, -6f);
    }

    private static void Crate(string name, float x, float z, GameObject gun, int cost)
    {
        GameObject crate = Make(name, null, x, z, "Crate");
        Box(crate, 2f, 2f, true);
        WeaponCrate shop = crate.AddComponent<WeaponCrate>();
        shop.Gun = gun;
        shop.moneyCost = cost;
    }

    /// <summary>
    /// Scene 1, built in this order, which is also the order screen lists the roots: camera,
    /// prefabs, player, walls, spawners, crates, HUD, end canvases.
    /// </summary>
    private static void BuildMap()
    {
        GameObject camera = Make("Main Camera", tag: "MainCamera");
        camera.transform.position = new Vector3(0f, 20f, -16f);
        // Pitched 50 degrees down, forward is (0, -0.766, 0.643); from height 20 that line meets
        // the ground after about 26.1, at z about 0.8, near the player's start.
        camera.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();

        // Prefabs sit under an inactive holder, so they are neither found nor updated.
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        GameObject casing = Make("Casing", prefabs);
        casing.AddComponent<Rigidbody>();
        casing.AddComponent<CapsuleBehaviour>().timeToDestroy = 1f;
        GameObject bullet = Make("Bullet", prefabs);
        Box(bullet, 0.3f, 0.3f, true);
        bullet.AddComponent<Rigidbody>();
        BulletBehaviour flight = bullet.AddComponent<BulletBehaviour>();
        flight.bulletSpeed = 30f;
        flight.duration = 1.5f;
        // gunType is 0 for the pistol, 1 for the machine gun, 2 for the shotgun; the two bought
        // guns stay inactive under Prefabs.
        GameObject machineGun = Gun("MACHINE GUN", prefabs, 1, 20f, 0.1f, 30f, bullet, casing);
        GameObject shotgun = Gun("SHOTGUN", prefabs, 2, 40f, 0.5f, 4f, bullet, casing);
        GameObject zombie = Make("Zombie", prefabs, tag: "Enemy");
        Box(zombie, 1f, 1f, false);
        zombie.AddComponent<NavMeshAgent>().speed = 3f;
        ZombieController body = zombie.AddComponent<ZombieController>();
        body.health = 100f;
        body.layerMaskToEntryWall = 1 << WallLayer;
        GameObject hitBox = Make("HitBox", zombie);
        Box(hitBox, 1.6f, 1.6f, true);
        ZombieAttack attack = hitBox.AddComponent<ZombieAttack>();
        attack.attackDamage = 2f;
        attack.attackTimer = 1f;
        hitBox.AddComponent<GunTimer>();

        GameObject player = Make("Player", tag: "Player");
        Box(player, 1f, 1f, false);
        player.AddComponent<Rigidbody>();
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.speed = 10f;
        controller.maxSpeed = 5f;
        controller.health = 10f;
        // The pistol is built under the player, not under Prefabs, so it is active from the start;
        // the second slot starts null.
        controller.playerGuns = new[] { Gun("PISTOL", player, 0, 50f, 0.2f, 12f, bullet, casing), null };

        Wall("EntryWall1", 0f);
        Wall("EntryWall2", -12f);
        // With the offset noted below, spawners at x -15 and -27 put zombies at (0, 20) and (-12,
        // 20), straight behind the two walls.
        foreach (float x in new[] { -15f, -27f })
        {
            // A spawner's zombies appear 15 along x and 20 along z from it.
            SpawnerController spawner = Make("Spawner", null, x, 0f, "Spawner").AddComponent<SpawnerController>();
            spawner.zombiePrefab = zombie;
            spawner.timeToSpawnAnother = 3f;
        }
        GameObject ammo = Make("AmmoCrate", null, 6f, 0f, "Crate");
        Box(ammo, 2f, 2f, true);
        ammo.AddComponent<AmmoCrate>().ammoCost = 50;
        Crate("MachineGunCrate", -6f, 0f, machineGun, 200);
        Crate("ShotgunCrate", 0f, -6f, shotgun, 250);

        GameObject hud = Make("HUD");
        Label(hud, "CurrentHealthText", "");
        Label(hud, "CurrentPointsText", "");
        Label(hud, "WaveNumberText", "");
        GameObject weapons = Make("WeaponsHud", hud, tag: "WeaponsHud");
        // Select runs while ToArray fills the array, so the labels are created in this order and
        // each index matches its name.
        weapons.AddComponent<WeaponsHud>().textGameObjects = new[] { "MaxAmmoText", "AmmoText", "MagsText", "StateText" }.Select(n => Label(weapons, n, "").gameObject).ToArray();
        Label(Make("WarningPanel", hud), "WarningText", "");
        // Each canvas and its panel stay active, so Find reaches them while the hidden parts stay
        // out of reach.
        foreach (string canvas in new[] { "GameOverCanvas", "WinCanvas" })
        {
            // Child 0 is the panel; its parts are hidden until the end screen shows all of it.
            GameObject panel = Make("Panel", Make(canvas));
            Label(panel, "Message", canvas == "WinCanvas" ? "YOU WIN" : "GAME OVER").gameObject.SetActive(false);
            foreach (string name in new[] { "RESTART", "MENU" })
            {
                Button button = MakeButton(name, panel);
                button.GetComponent<ButtonEffects>().InGameButton = true;
                EndMenuButtonFunctions functions = button.gameObject.AddComponent<EndMenuButtonFunctions>();
                button.onClick.AddListener(name == "RESTART" ? functions.RestartScene : functions.BackToMenu);
                button.gameObject.SetActive(false);
            }
        }
        Fade(hud);
    }
}
