/*
 * The scene "Game" as the editor would have made it: one of each thing that the scripts need,
 * named and wired, every field that a script reads set. Art and sound are blank named placeholders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class GameScene
{
    public static bool demo;

    static Shader shader;
    static AudioMixerGroup sfxGroup, musicGroup;

    public static void Build()
    {
        Engine.AddLayer(8, "Ground");
        shader = Shader.Find("Sprites/Default") ?? new Shader("Sprites/Default");
        AudioMixer mixer = new AudioMixer { name = "Master" };
        sfxGroup = new AudioMixerGroup { name = "Sfx" };
        musicGroup = new AudioMixerGroup { name = "Music" };
        string[] names = Enum.GetNames(typeof(SimulatedPlatform.VirtualPlatform));

        // the intro and the platform selection, away from the level
        GameObject selection = Make("PlatformSelection", null, -10000, 0);
        PlatformSelection ps = selection.AddComponent<PlatformSelection>();
        ps.speed = 2;
        ps.fadeSpeed = 2;
        ps.movementCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        ps.selectionCamera = Make("SelectionCamera", selection.transform).AddComponent<Camera>();
        ps.selectionCamera.orthographicSize = 360;
        GameObject canvas = MakeUI("SelectionCanvas", selection.transform);
        canvas.AddComponent<Canvas>();
        ps.titleText = Label("Title", canvas.transform, "Choose your platform");
        ps.logoImage = MakeUI("Logo", canvas.transform).AddComponent<Image>();
        ps.description = Label("Description", canvas.transform, "");
        ps.description.rectTransform.sizeDelta = new Vector2(800, 120);
        ps.introText = Label("IntroText", canvas.transform, "Intro");
        ps.notAvailableText = Label("NotAvailable", canvas.transform, "Not available in the demo");
        ps.whiteFade = MakeUI("WhiteFade", canvas.transform).AddComponent<Image>();
        ps.whiteFade.material = new Material(shader) { name = "WhiteFade" };
        ps.platformsContainer = Make("Platforms", selection.transform);
        ps.selectionImages = new GameObject[names.Length];
        ps.selectionBorders = new SpriteRenderer[names.Length];
        ps.platforms = new SimulatedPlatform.VirtualPlatform[names.Length];
        ps.descriptionTexts = new string[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject slot = Make("Slot" + names[i], ps.platformsContainer.transform);
            ps.selectionImages[i] = Make("Image" + names[i], slot.transform);
            ps.selectionImages[i].AddComponent<SpriteRenderer>().sprite = Art(names[i]);
            ps.selectionBorders[i] = Make("Border" + names[i], slot.transform).AddComponent<SpriteRenderer>();
            ps.platforms[i] = (SimulatedPlatform.VirtualPlatform)i;
            ps.descriptionTexts[i] = "About " + names[i];
        }
        ps.playContainer = MakeUI("PlayContainer", canvas.transform);
        ps.playContainer.AddComponent<Animator>();
        ps.selectionMusic = Sound(Make("SelectionMusic", selection.transform), null);
        ps.selectionMusic.loop = true;
        ps.selectionMusic.outputAudioMixerGroup = musicGroup;
        ps.selectionMusicClips = new[] { Clip("SelectionSongA", 6), Clip("SelectionSongB", 6) };
        ps.selectionMusicOrder = new[] { 0, 1 };
        ps.changeSelectionSound = Sound(Make("ChangeSelectionSound", selection.transform), null);
        ps.changeSelectionClips = new[] { Clip("ChangeA"), Clip("ChangeB") };
        ps.playSelectionSound = Sound(Make("PlaySelectionSound", selection.transform), "PlaySelection");
        ps.isDemo = demo;
        ps.demoObjects = new[] { MakeUI("DemoBanner", canvas.transform) };
        ps.demoPlatforms = new List<SimulatedPlatform.VirtualPlatform> { SimulatedPlatform.VirtualPlatform.SomeToy, SimulatedPlatform.VirtualPlatform.Maple };
        ps.demoStartIndex = 0;

        GameObject container = Make("GameContainer", null);
        ps.gameContainer = container;

        // the main camera and the displays that it shows, away from the level
        GameObject mainCamera = Make("MainCamera", container.transform, 10000, 0);
        mainCamera.AddComponent<Camera>();
        SimulatedPlatform sp = mainCamera.AddComponent<SimulatedPlatform>();
        mainCamera.AddComponent<PostProcessingBehaviour>();
        ps.simulationMgr = sp;
        sp.masterAudio = mixer;
        sp.bgColors = new[] { new Color(0.6f, 0.7f, 0.1f), new Color(0.7f, 0.8f, 0.2f), new Color(0, 0, 0.5f), new Color(0.1f, 0.1f, 0.1f), new Color(0, 0.1f, 0), new Color(0.2f, 0.2f, 0.3f), new Color(0, 0, 0) };
        sp.materials = new Material[names.Length];
        sp.guiMaterials = new Material[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            sp.materials[i] = new Material(shader) { name = "Display" + names[i] };
            sp.guiMaterials[i] = new Material(shader) { name = "GuiDisplay" + names[i] };
        }
        sp.interlaceSprites = new[] { Art("InterlaceSomeToy"), Art("InterlaceSomeToyAdvanced"), null, Art("InterlaceBlackWhiteTV"), Art("InterlaceInvertedGreenPC"), null, null };
        sp.display = Make("Display", mainCamera.transform);
        sp.display.AddComponent<Renderer>();
        sp.shadowDisplay = Make("ShadowDisplay", mainCamera.transform);
        sp.shadowDisplay.AddComponent<Renderer>();
        sp.interlaceCamera = Make("InterlaceCamera", mainCamera.transform);
        sp.interlaceCamera.AddComponent<Camera>();
        sp.interlace = Make("Interlace", sp.interlaceCamera.transform);
        sp.interlace.AddComponent<SpriteRenderer>();
        sp.guiDisplay = Make("GuiDisplay", mainCamera.transform);
        sp.guiDisplay.transform.localScale = new Vector3(320, 180, 1);
        sp.guiDisplay.AddComponent<Renderer>();
        sp.guiShadowDisplay = Make("GuiShadowDisplay", mainCamera.transform, 4, -4);
        sp.guiShadowDisplay.AddComponent<Renderer>().material = new Material(shader) { name = "GuiShadow" };
        sp.guiShadowDisplay.AddComponent<GUIShadow>().guiDisplay = sp.guiDisplay;
        sp.guiDisplayBg = Make("GuiDisplayBg", mainCamera.transform);
        sp.guiDisplayBg.AddComponent<Renderer>().material = new Material(shader) { name = "GuiDisplayBg" };
        sp.guiScreenCamera = Make("GuiScreenCamera", mainCamera.transform);
        sp.guiScreenCamera.AddComponent<Camera>();
        sp.guiScreenCamera.AddComponent<PostProcessingBehaviour>();
        sp.platformCameras = new Camera[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject rig = Make("Rig" + names[i], mainCamera.transform);
            sp.platformCameras[i] = Make("Camera" + names[i], rig.transform).AddComponent<Camera>();
        }
        sp.minOrthos = new[] { 300, 300, 420, 360, 360, 480, 400 };

        // the pause menu and the counters
        GameObject gui = Make("GUI", container.transform, 20000, 0);
        gui.AddComponent<Camera>();
        Sound(gui, null);
        GUIManager gm = gui.AddComponent<GUIManager>();
        gm.guiDisplay = sp.guiDisplay;
        gm.audioMixer = mixer;
        gm.buttonSelectSound = Clip("ButtonSelect");
        gm.buttonPressSound = Clip("ButtonPress");
        GameObject hud = MakeUI("Hud", gui.transform);
        hud.AddComponent<Canvas>();
        gm.bulletsCounter = Label("BulletsCounter", hud.transform, "0/0");
        gm.gemsCounter = Label("GemsCounter", hud.transform, "0/0");
        gm.coinsCounter = Label("CoinsCounter", hud.transform, "0/0");
        Image fog1 = MakeUI("Fog1", hud.transform, 200, 100).AddComponent<Image>();
        Image fog2 = MakeUI("Fog2", hud.transform, 224, 100).AddComponent<Image>();
        GameObject shortcut = MakeUI("Shortcut", hud.transform, 212, 100);
        shortcut.AddComponent<Image>();
        gm.playerIcon = MakeUI("PlayerIcon", hud.transform).AddComponent<Image>();
        GameObject menu = MakeUI("MenuCanvas", gui.transform);
        gm.guiCanvas = menu.AddComponent<Canvas>();
        gm.mainMenu = MakeUI("MainMenu", menu.transform);
        gm.optionsMenu = MakeUI("OptionsMenu", menu.transform);
        gm.helpMenu = MakeUI("HelpMenu", menu.transform);
        gm.restartDialog = MakeUI("RestartDialog", menu.transform);
        gm.exitDialog = MakeUI("ExitDialog", menu.transform);
        gm.continueBtn = Button("Continue", gm.mainMenu, gm.ResumeGame);
        gm.optionsBtn = Button("Options", gm.mainMenu, gm.ShowOptions);
        gm.restartBtn = Button("Restart", gm.mainMenu, gm.ShowRestartDialog);
        gm.exitBtn = Button("Exit", gm.mainMenu, gm.ShowExitDialog);
        Link(gm.continueBtn, gm.optionsBtn, gm.restartBtn, gm.exitBtn);
        gm.soundBtn = Button("Sound", gm.optionsMenu, gm.SoundVolumeUp);
        gm.musicBtn = Button("Music", gm.optionsMenu, gm.MusicVolumeUp);
        gm.helpBtn = Button("Help", gm.optionsMenu, gm.ShowHelp);
        Link(gm.soundBtn, gm.musicBtn, gm.helpBtn, Button("Back", gm.optionsMenu, gm.HideOptions));
        gm.helpBackBtn = Button("HelpBack", gm.helpMenu, gm.HideHelp);
        gm.restartNoBtn = Button("RestartNo", gm.restartDialog, gm.HideRestartDialog);
        Link(gm.restartNoBtn, Button("RestartYes", gm.restartDialog, gm.RestartGame));
        gm.exitNoBtn = Button("ExitNo", gm.exitDialog, gm.HideExitDialog);
        Link(gm.exitNoBtn, Button("ExitYes", gm.exitDialog, gm.ExitGame));

        Make("GameProgress", container.transform).AddComponent<GameProgress>();

        GameObject music = Make("Music", container.transform);
        AudioSource musicSource = Sound(music, null);
        musicSource.outputAudioMixerGroup = musicGroup;
        musicSource.loop = true;
        MusicManager mm = music.AddComponent<MusicManager>();
        mm.songs = new[]
        {
            Song("SongA", 24, MusicManager.MusicTag.Start, MusicManager.MusicTag.Normal, MusicManager.MusicTag.Variation, MusicManager.MusicTag.Spikes),
            Song("SongB", 16, MusicManager.MusicTag.Start, MusicManager.MusicTag.Normal, MusicManager.MusicTag.Variation, MusicManager.MusicTag.Platforms)
        };

        // prefabs
        GameObject impact = Make("Impact", null);
        impact.AddComponent<SpriteRenderer>().sprite = Art("Impact");
        GameObject bullet = Make("Bullet", null);
        bullet.tag = "Bullet";
        bullet.AddComponent<SpriteRenderer>().sprite = Art("Bullet");
        Box(bullet, 4, 2, true);
        bullet.AddComponent<Rigidbody2D>();
        Sound(bullet, "BulletHit", 0.3f);
        bullet.AddComponent<Bullet>().impactPrefab = Engine.MakePrefab(impact);
        Engine.MakePrefab(bullet);
        GameObject coinPrefab = Engine.MakePrefab(Pickup<Coin>("Coin", null, 0, 0).gameObject);
        GameObject gemPrefab = Engine.MakePrefab(Pickup<Gem>("Gem", null, 0, 0).gameObject);

        GameObject gameCamera = Make("GameCamera", container.transform);
        gameCamera.AddComponent<Camera>().orthographicSize = 80;
        CameraFollow follow = gameCamera.AddComponent<CameraFollow>();

        // two level screens side by side
        GameObject level = Make("Level", container.transform);
        Transform screen1 = MakeScreen("Screen1", level, 0, fog1, MusicManager.MusicTag.Normal);
        Pickup<Coin>("Coin1", screen1, -60, -50);
        Pickup<Coin>("Coin2", screen1, -40, -50);
        Pickup<Bullets>("Ammo", screen1, -20, -50);
        Chest chest = Pickup<Chest>("Chest", screen1, 20, -56);
        chest.coinPrefab = coinPrefab;
        chest.gemPrefab = gemPrefab;
        chest.seedsForGem = new[] { 1, 3 };
        chest.contentOffset = new Vector3(0, 4, 0);
        chest.respawnOffset = new Vector3(0, 10, 0);
        Pot pot = Pickup<Pot>("Pot", screen1, 40, -56);
        pot.coinPrefab = coinPrefab;
        pot.seedsForCoin = new[] { 0, 1 };
        pot.showCoinSound = Clip("ShowCoin");
        GameObject spikes = Make("Spikes", screen1, 60, -60);
        spikes.tag = "Enemy";
        spikes.AddComponent<SpriteRenderer>().sprite = Art("Spikes");
        Box(spikes, 16, 4, true);
        spikes.AddComponent<Damager>().deathDirection = Player.DeathDirection.Up;
        GameObject hintSign = Make("HintSign", screen1, -90, -30);
        hintSign.AddComponent<SpriteRenderer>().sprite = Art("HintSign");
        hintSign.SetActive(false);
        GameObject hint = Make("Hint", screen1, -90, -50);
        Box(hint, 16, 32, true);
        TutorialTrigger tutorial = hint.AddComponent<TutorialTrigger>();
        tutorial.linkedObject = hintSign;
        tutorial.blinkStartDelay = 0.2f;
        GameObject wall = Make("Wall", screen1, 110, -40);
        wall.tag = "Destructible";
        wall.AddComponent<SpriteRenderer>().sprite = Art("Wall");
        Box(wall, 16, 48, false);
        wall.AddComponent<Animator>();
        Sound(wall, "WallBreak");
        wall.AddComponent<Destructible>().mapShortcutHide = shortcut;

        Transform screen2 = MakeScreen("Screen2", level, 240, fog2, MusicManager.MusicTag.Spikes, MusicManager.MusicTag.Platforms);
        GameObject enemy = Make("Enemy", screen2, 0, -56);
        enemy.tag = "Enemy";
        enemy.AddComponent<SpriteRenderer>().sprite = Art("Enemy");
        Box(enemy, 12, 12, true);
        enemy.AddComponent<Animator>();
        Sound(enemy, "EnemyDie");
        Damager damager = enemy.AddComponent<Damager>();
        damager.isVulnerable = true;
        damager.hideOnKill = true;
        damager.onKillHideDelay = 0.5f;
        damager.deathDirection = Player.DeathDirection.Left;
        SpriteRenderer rail = Make("Rail", screen2, 40, -20).AddComponent<SpriteRenderer>();
        rail.size = new Vector2(4, 48);
        GameObject lift = Make("Lift", screen2, 40, -40);
        lift.layer = 8;
        lift.AddComponent<SpriteRenderer>().sprite = Art("Lift");
        Box(lift, 24, 4, false);
        lift.AddComponent<Rigidbody2D>();
        Moving moving = lift.AddComponent<Moving>();
        moving.beginPos = new Vector3(40, -40, 0);
        moving.endPos = new Vector3(40, 0, 0);
        moving.startTowardsEnd = true;
        moving.pathTime = 2;
        moving.movePlayer = true;
        moving.railRenderer = rail;
        moving.railSprites = new[] { Art("Rail0"), Art("Rail1"), Art("Rail2"), Art("Rail3") };
        GameObject door = Make("Door", screen2, 110, -40);
        door.AddComponent<SpriteRenderer>().size = new Vector2(16, 48);
        door.AddComponent<Rigidbody2D>();
        Box(door, 16, 48, false);
        GameObject plate = Make("Plate", screen2, 80, -62);
        Box(plate, 10, 4, false);
        plate.AddComponent<Animator>();
        Sound(plate, null).volume = 0.5f;
        PressurePlate pressurePlate = plate.AddComponent<PressurePlate>();
        pressurePlate.target = door;
        pressurePlate.newSize = new Vector2(16, 8);
        pressurePlate.newPos = new Vector3(110, -20, 0);
        pressurePlate.transitionTime = 1;
        pressurePlate.pressSound = Clip("PlatePress");
        pressurePlate.wallMoveSoundSource = Sound(Make("WallMoveSound", plate.transform), "WallMove", 3);
        Bullets ammo2 = Pickup<Bullets>("Ammo2", screen2, -60, -50);
        GameObject ammoHint = Make("AmmoHint", screen2, -80, -50);
        Box(ammoHint, 16, 32, true);
        TutorialTrigger ammoTutorial = ammoHint.AddComponent<TutorialTrigger>();
        ammoTutorial.linkedObject = ammo2.gameObject;
        ammoTutorial.reactivate = true;

        // the player
        GameObject playerObject = Make("Player", container.transform, -100, -56);
        playerObject.tag = "Player";
        playerObject.AddComponent<SpriteRenderer>().sprite = Art("Player");
        playerObject.GetComponent<SpriteRenderer>().sortingOrder = 5;
        Box(playerObject, 8, 16, false);
        playerObject.AddComponent<Rigidbody2D>();
        Sound(playerObject, null);
        Animator playerAnimator = playerObject.AddComponent<Animator>();
        Engine.AttachBehaviour(playerAnimator, new PlayerAnimatorBehavior());
        Make("groundCheckBack", playerObject.transform, -3, -10);
        Make("groundCheckFront", playerObject.transform, 3, -10);
        follow.playerFollowFront = Make("FollowFront", playerObject.transform, 6, 0).transform;
        follow.playerFollowBack = Make("FollowBack", playerObject.transform, -6, 0).transform;
        PlayerControl control = playerObject.AddComponent<PlayerControl>();
        control.walkSoundSource = Sound(Make("WalkSound", playerObject.transform), "Step", 0.1f);
        control.landSound = Clip("Land");
        control.jumpSounds = new[] { Clip("JumpA"), Clip("JumpB") };
        control.bulletShot = bullet;
        control.shootSound = Clip("Shoot");
        control.emptyClipSound = Clip("EmptyClip");
        follow.player = playerObject.AddComponent<Player>();
        follow.player.deathSound = Clip("Death");

        // the wheel of the post-processing example
        GameObject wheel = Make("Wheel", null, 30000, 0);
        wheel.AddComponent<Rigidbody>();
        ExampleWheelController wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 200;
        wheelController.motionVectorRenderer = Make("WheelBlur", wheel.transform).AddComponent<Renderer>();
        wheelController.motionVectorRenderer.material = new Material(Shader.Find("Hidden/MotionBlur") ?? new Shader("Hidden/MotionBlur"));
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject MakeUI(string name, Transform parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static Transform MakeScreen(string name, GameObject level, float x, Image fog, params MusicManager.MusicTag[] tags)
    {
        GameObject go = Make(name, level.transform, x, 0);
        LevelScreen screen = go.AddComponent<LevelScreen>();
        screen.minimapCellFog = fog.gameObject;
        screen.musicTags = tags;
        screen.playerIconOffset = new Vector3(0, 2, 0);
        GameObject floor = Make("Floor" + name.Substring(name.Length - 1), go.transform, 0, -72);
        floor.layer = 8;
        Box(floor, 240, 16, false);
        return go.transform;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = MakeUI(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static CustomButton Button(string name, GameObject panel, UnityAction action)
    {
        CustomButton button = MakeUI(name, panel.transform).AddComponent<CustomButton>();
        button.normalSprite = Art(name + "Normal");
        button.pressedSprite = Art(name + "Pressed");
        button.highlightedSprite = Art(name + "Highlighted");
        button.text = Label(name + "Label", button.transform, name).gameObject;
        button.textPressedOffset = new Vector3(0, -2, 0);
        button.textHighlightedOffset = new Vector3(2, 0, 0);
        button.navigation = new CustomButton.CustomNavigation();
        button.action = new UnityEvent();
        button.action.AddListener(action);
        return button;
    }

    // up and down links in menu order, placed one under another
    static void Link(params CustomButton[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].transform.localPosition = new Vector3(0, -20 * i, 0);
            buttons[i].navigation.selectOnUp = i > 0 ? buttons[i - 1] : null;
            buttons[i].navigation.selectOnDown = i < buttons.Length - 1 ? buttons[i + 1] : null;
        }
    }

    static T Pickup<T>(string name, Transform parent, float x, float y) where T : Collectible
    {
        GameObject go = Make(name, parent, x, y);
        go.AddComponent<SpriteRenderer>().sprite = Art(name);
        Box(go, 8, 8, true);
        Sound(go, name + "Pickup");
        Engine.AttachBehaviour(go.AddComponent<Animator>(), new CollectibleAnimatorBehavior());
        return go.AddComponent<T>();
    }

    static MusicManager.Song Song(string name, float length, params MusicManager.MusicTag[] tags)
    {
        MusicManager.Song song = new MusicManager.Song { length = length, loops = new MusicManager.Loop[tags.Length] };
        for (int i = 0; i < tags.Length; i++)
        {
            song.loops[i] = new MusicManager.Loop { tag = tags[i], clip = Clip(name + tags[i], 4) };
            song.loops[i].loopRepeats = tags[i] == MusicManager.MusicTag.Normal ? 2 : 1;
        }
        return song;
    }

    static void Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    static AudioSource Sound(GameObject go, string clip, float seconds = 0.5f)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip == null ? null : Clip(clip, seconds);
        source.playOnAwake = false;
        source.outputAudioMixerGroup = sfxGroup;
        return source;
    }

    static AudioClip Clip(string name, float seconds = 0.5f)
    {
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }
}
