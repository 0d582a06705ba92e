/*
 * Builds each scene's objects in code: Register hands Runtime one builder per scene, and the order
 * of registration gives the build indexes. Small helpers create named objects, bodies, box
 * colliders, labels and buttons; each button's name is the key Program's presses table uses to
 * find its action. Templates for cloned objects sit under an inactive Prefabs holder, and live
 * components reach them through fields. Both levels share BuildLevel, which places its pickups,
 * switch, gate and goal along the diagonal from (0, 0) to (12, 12).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The build's scenes, written as builder code in place of the engine's scene files: 0 menu, 1 level
/// end screen, 2 and 3 levels (one layout). There is no art; sounds are blank placeholders. Prefabs are
/// templates kept asleep under an inactive holder.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Menu becomes 0, LevelEnd 1, Level1 2 and Level2 3; Program opens 0 first, and the play
    /// button switches to 2.
    /// </summary>
    public static void Register()
    {
        Runtime.RegisterScene("Menu", BuildMenu);
        Runtime.RegisterScene("LevelEnd", BuildLevelEnd);
        Runtime.RegisterScene("Level1", BuildLevel);
        Runtime.RegisterScene("Level2", BuildLevel);
    }

    /// <summary>
    /// The parent is set before the position, so the given position is in world space even under a
    /// parent; the default puts the object at the origin.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, Vector2 position = default)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Children of an inactive object are inactive in the hierarchy, so templates placed here run
    /// no component code while they wait to be copied.
    /// </summary>
    static Transform Holder(Transform parent = null)
    {
        var holder = Make("Prefabs", parent);
        holder.SetActive(false);
        return holder.transform;
    }

    static Rigidbody2D Body(GameObject go, bool kinematic, float gravity = 0)
    {
        var body = go.AddComponent<Rigidbody2D>();
        body.isKinematic = kinematic;
        body.gravityScale = gravity;
        return body;
    }

    static void Box(GameObject go, Vector2 size, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
    }

    static Text Label(string name, Transform canvas) => Make(name, canvas).AddComponent<Text>();
    static Button Press(string name, Transform canvas) => Make(name, canvas).AddComponent<Button>();

    static void BuildMenu()
    {
        var manager = Make("AudioManager");
        manager.AddComponent<AudioSource>();
        var sound = Make("Audio", Holder(manager.transform));
        sound.AddComponent<AudioSource>();
        sound.AddComponent<PlayAudio>();
        var audio = manager.AddComponent<AudioManager>();
        audio.audioPrefab = sound;
        // 4410 samples at 44100 Hz gives each clip a length of 0.1 seconds, which PlayAudio waits
        // before destroying a sound object.
        audio.audioSources = new[] { "bounce", "plop", "collect", "finish", "switch_click", "pillow_poof", "SFX_Teddy_Death" }
            .Select(name => AudioClip.Create(name, 4410, 1, 44100, false)).ToArray();

        var switcher = Make("SceneSwticher");
        var scenes = switcher.AddComponent<SceneSwticher>();
        scenes.fadeGroup = switcher.AddComponent<CanvasGroup>();
        // A straight curve from (0, 0) to (1, 1), so the fade follows time unchanged: halfway
        // through, the curve gives 0.5.
        scenes.fadeTweenCurve = AnimationCurve.Linear(0, 0, 1, 1);

        Press("play", Make("Canvas").transform);
    }

    static void BuildLevelEnd()
    {
        // The pillow template falls with gravity 1 onto the floor at y -4, 10 units below the
        // producer at y 6; the 30-wide floor catches drops from x -15 to 15.
        var pillow = Make("EndPillow", Holder());
        Body(pillow, false, 1);
        Box(pillow, new Vector2(1.5f, 0.6f));
        pillow.AddComponent<EndScreenPillow>();
        Make("Particles", pillow.transform).AddComponent<ParticleSystem>();
        var producer = Make("PillowProducer", null, new Vector2(0, 6));
        var drop = producer.AddComponent<PillowProducerScript>();
        drop.pillowsToDrop = pillow;
        drop.instatiationTimer = 1;
        Box(Make("Floor", null, new Vector2(0, -4)), new Vector2(30, 1));

        var canvas = Make("Canvas").transform;
        var screen = canvas.gameObject.AddComponent<LevelEndScreenController>();
        screen.pillows = Label("Pillows", canvas);
        screen.friends = Label("Friends", canvas);
        screen.nextLevelButton = Press("next", canvas);
        Press("restart", canvas);
        screen.pillowProducer = producer;
    }

    static void BuildLevel()
    {
        // The EventSystem becomes EventSystem.current when enabled, and Program.Press uses it to
        // put the pointer over a button.
        new GameObject("GameController").AddComponent<GameController>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var prefabs = Holder();

        var canvas = Make("Canvas").transform;
        canvas.gameObject.AddComponent<Canvas>();
        var ui = canvas.gameObject.AddComponent<UiController>();
        ui.tapToStart = Make("TapToStart", canvas);
        // The persistent group starts fully transparent, the trash bin hidden and only the first
        // slide shown, so ActivateIncreaseSlide moves from slide 0 to slide 1 and then stops at
        // the last.
        ui.persistentGroup = Make("Persistent", canvas).AddComponent<CanvasGroup>();
        ui.persistentGroup.alpha = 0;
        ui.friendText = Label("FriendText", canvas);
        ui.pillowText = Label("PillowText", canvas);
        // isTrashBinInRange compares this position as screen pixels, so a world point counts as in
        // range within 50 pixels of (740, 60).
        ui.trashBin = Make("TrashBin", canvas, new Vector2(740, 60));
        ui.trashBin.SetActive(false);
        ui.slides = new[] { Make("Slide1", canvas), Make("Slide2", canvas) };
        ui.slides[1].SetActive(false);
        foreach (var name in new[] { "pause", "resume", "menu", "stepback", "phase", "tutorial" }) Press(name, canvas);

        // The character flies without gravity; at maxSpeed it heads up and right along y = x.
        var character = Make("Character");
        Body(character, false).simulated = false;
        Box(character, new Vector2(0.8f, 0.8f));
        character.AddComponent<LineRenderer>();
        character.AddComponent<Animator>();
        var launch = character.AddComponent<ApplyInitialVelocity>();
        var teddy = character.AddComponent<Character>();
        launch.velocity = teddy.initialVelocity;
        launch.rotation = 45;
        character.AddComponent<Indicator>().lineGradient = new Gradient();
        Make("Sprite", character.transform).AddComponent<SpriteRenderer>();

        var level = Make("LevelController").AddComponent<LevelController>();
        level.character = teddy;
        level.pillowPrefab = Pillow(prefabs);
        level.levelUI = canvas.GetComponent<Canvas>();
        Make("Tutorial").AddComponent<Tutorial>();

        var rig = Make("CameraRig");
        var follower = rig.AddComponent<CameraFollower>();
        follower.leader = character;
        // The camera's goal points: the start at (0, 0), the power-up at (6, 6) and the goal at
        // (12, 12).
        rig.AddComponent<BezierCurve>().goals.AddRange(new[] { new Vector2(0, 0), new Vector2(6, 6), new Vector2(12, 12) });
        var follow = rig.AddComponent<NewCameraScript>();
        follow.leader = character.transform;
        follow.lineToFollow = character.GetComponent<LineRenderer>();
        var main = Make("Main Camera", rig.transform);
        // The camera sits 10 units behind the rig, so the view moves with it; the MainCamera tag
        // is what Camera.main searches for, and UiController's trash-bin check uses Camera.main.
        main.transform.localPosition = new Vector3(0, 0, -10);
        main.tag = "MainCamera";
        var mainCamera = main.AddComponent<Camera>();
        main.AddComponent<MainCamera>();
        main.AddComponent<FadeScene>().material = new Material();
        var observer = Make("ObserverCamera");
        // Centred on (6, 6) with half-height 10, the observer sees y from -4 to 16, which covers
        // the whole flight from (0, 0) to (12, 12) and the cloud wall at y -4.
        observer.transform.position = new Vector3(6, 6, -10);
        var observerCamera = observer.AddComponent<Camera>();
        observerCamera.orthographicSize = 10;
        var observe = observer.AddComponent<ObserverCamera>();
        observe.mainCamera = mainCamera;

        var phases = Make("PhaseController").AddComponent<PhaseController>();
        // Pairs each phase with its behaviours: the two followers for play, and the observer
        // script and its camera for observe; plan has no entry.
        phases.currentPhase = Phase.PHASE_PLAY;
        phases.phaseObjects.Add(new PhaseObjectCollection { phase = Phase.PHASE_PLAY, behaviours = new List<Behaviour> { follower, follow } });
        phases.phaseObjects.Add(new PhaseObjectCollection { phase = Phase.PHASE_OBSERVE, behaviours = new List<Behaviour> { observe, observerCamera } });

        // Along the flight: a friend, the switch, the power-up, the gate the switch opens, a friend, the goal.
        Collectible(1, new Vector2(2, 2));
        // The gate is built before the switch so the switch can list it; it sits at (8, 8),
        // between the power-up and the second friend, and is 3 wide.
        var gate = Wall("Gate", BoundaryType.BOUNDARY_PILLOW_WALL, new Vector2(8, 8), new Vector2(3, 0.5f));
        var button = Make("Switch", null, new Vector2(4, 4));
        Body(button, true);
        Box(button, new Vector2(1, 1), true);
        button.AddComponent<Animator>();
        var press = button.AddComponent<Switch>();
        press.boundries = new[] { gate };
        press.pulse = Make("Pulse", prefabs).AddComponent<Animation>();
        var power = Make("PowerUp", null, new Vector2(6, 6));
        Box(power, new Vector2(1, 1), true);
        power.AddComponent<Animator>();
        power.AddComponent<PowerUp>();
        Collectible(2, new Vector2(10, 10));
        var goal = Make("Goal", null, new Vector2(12, 12));
        Body(goal, true);
        Box(goal, new Vector2(1, 1));
        goal.AddComponent<FinishLevel>();

        // Off the flight, reached by turning it with pillows: a death wall on the left, a cloud wall
        // below, a pillow wall above.
        Wall("DeathWall", BoundaryType.BOUNDARY_DEATH_WALL, new Vector2(-4, 8), new Vector2(1, 30));
        // Each of these walls is 30 long and centred on 8, so the cloud wall runs along y -4 and
        // the pillow wall along y 20 from x -7 to 23, while the death wall at x -4 spans y -7 to
        // 23.
        Wall("CloudWall", BoundaryType.BOUNDARY_CLOUD_WALL, new Vector2(8, -4), new Vector2(30, 1));
        Wall("PillowWall", BoundaryType.BOUNDARY_PILLOW_WALL, new Vector2(8, 20), new Vector2(30, 1));
    }

    static GameObject Pillow(Transform prefabs)
    {
        var poof = Make("Poof", prefabs);
        poof.AddComponent<PillowPoofAutoDestroy>();
        var pillow = Make("Pillow", prefabs);
        pillow.layer = LayerMask.NameToLayer("Platform");
        Body(pillow, true);
        Box(pillow, new Vector2(2, 0.5f));
        Make("Sprite", pillow.transform).AddComponent<SpriteRenderer>();
        var arrow = Make("Arrow", pillow.transform);
        Make("Particles", pillow.transform).AddComponent<ParticleSystem>();
        var platform = pillow.AddComponent<Platform>();
        platform.poofPrefab = poof;
        platform.arrowIndicator = arrow;
        platform.deadZone = 1;
        return pillow;
    }

    static void Collectible(int id, Vector2 position)
    {
        var friend = Make("Friend" + id, null, position);
        Box(friend, new Vector2(1, 1), true);
        friend.AddComponent<Collectible>().ID = id;
    }

    static Boundary Wall(string name, BoundaryType type, Vector2 position, Vector2 size)
    {
        var wall = Make(name, null, position);
        // Every wall gets the boundary layer and a kinematic body with a solid box; the returned
        // Boundary lets the caller hand a wall to the switch.
        wall.layer = LayerMask.NameToLayer("boundary");
        Body(wall, true);
        Box(wall, size);
        wall.AddComponent<SpriteRenderer>();
        var boundary = wall.AddComponent<Boundary>();
        boundary.type = type;
        return boundary;
    }
}
