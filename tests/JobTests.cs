/*
 * Plays the game's scenes end to end through the Play helpers and checks what each job leaves
 * behind. Each fact first calls Menu or Level, which replaces the captured console writer, so
 * Heard counts only sounds logged during that fact. It then feeds pointer and button commands
 * through Do, steps frames with Runtime or a bounded Until, and asserts on components, scene
 * indices, UI text and logged sounds. The facts share the game's static instances, such as
 * LevelController.Instance, PhaseController.m_instance and the AudioManager, so each one re-enters
 * through Menu before touching them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

// One test for each job the game offers, through the example's scenes.
public class JobTests
{
    /// <summary>
    /// Passes when the two points lie closer than within by Euclidean distance, so (1, 1) against
    /// (1.0005, 1) passes under the default 1e-3; on failure the message prints both vectors.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual, float within = 1e-3f) => Assert.True((expected - actual).magnitude < within, $"{actual} is not {expected}");

    [Fact]
    public void StartKeepsAudioAndSwitcherAndPlaysMenuMusic()
    {
        Menu();
        var audio = AudioManager.GetInstance();
        var switcher = SceneSwticher.GetInstance();
        var music = audio.GetComponent<AudioSource>();
        Assert.True(music.clip.name == "FluffyCloud" && music.loop && music.isPlaying);
        Do("press play");
        // Until steps at most 400 frames by default and then asserts, so a scene switch that never
        // happens fails here instead of hanging.
        Until(() => Scene == 2);
        // The background clip is checked only after one more frame in the new scene.
        Runtime.Frame();
        Assert.Equal("Music_Background", music.clip.name);
        Do("press menu");
        // Pressing menu is expected to make scene 0 active within the same command, with no frame
        // stepped in between.
        Assert.Equal(0, Scene);
        Assert.Equal("FluffyCloud", music.clip.name);
        Runtime.Frame();
        // Single fails on zero or on several instances, and Same checks that the survivors are the
        // very objects fetched before the round trip.
        Assert.Same(audio, Object.FindObjectsOfType<AudioManager>().Single());
        Assert.Same(switcher, Object.FindObjectsOfType<SceneSwticher>().Single());
    }

    [Fact]
    public void SwitchSceneFadesOutLoadsAndFadesIn()
    {
        Menu();
        var switcher = SceneSwticher.GetInstance();
        switcher.SwitchScene("Level1", true);
        // After 30 frames the request made with true has not loaded yet: scene 0 is still active
        // and the fade group's alpha lies between 0.1 and 0.9.
        Runtime.Frames(30);
        Assert.Equal(0, Scene);
        Assert.InRange(switcher.fadeGroup.alpha, 0.1f, 0.9f);
        // This second request comes while the first is still fading, yet the index reported
        // afterwards is 2, not the 1 just asked for.
        switcher.SwitchScene(1, false);
        Until(() => Scene != 0);
        Assert.Equal(2, switcher.GetCurrentLevelIndex());
        // The fade group is fully opaque right after the load and fully clear 80 frames later.
        Assert.Equal(1, switcher.fadeGroup.alpha);
        Runtime.Frames(80);
        Assert.Equal(0, switcher.fadeGroup.alpha);
        // The next level index is 1 while this scene is active, and -1 once scene 1 is reached
        // below.
        Assert.Equal(1, switcher.GetNextLevelSceneIndex());
        switcher.SwitchScene(3, true);
        Until(() => Scene == 3);
        switcher.SwitchScene(1, true);
        Until(() => Scene == 1);
        Assert.Equal(-1, switcher.GetNextLevelSceneIndex());
    }

    [Fact]
    public void MouseBecomesOneTouchAndButtonsTakeNoInput()
    {
        Level();
        // The level gets 50 frames before the first press, which is then read back as a touch in
        // phase Began at (100, 100).
        Do("wait 50", "down 100 100");
        var touch = GameController.queryTouchStatus().Value;
        Assert.Equal((TouchPhase.Began, new Vector2(100, 100)), (touch.phase, touch.position));
        Do("move 130 90");
        touch = GameController.queryTouchStatus().Value;
        // Moving from (100, 100) to (130, 90) gives deltaPosition (30, -10), the step from the
        // previous point.
        Assert.Equal((TouchPhase.Moved, new Vector2(30, -10)), (touch.phase, touch.deltaPosition));
        Do("up");
        Assert.Equal(TouchPhase.Ended, GameController.queryTouchStatus().Value.phase);
        Do("wait 1");
        // One frame after the Ended touch the status is null, so an idle pointer reports no touch.
        Assert.Null(GameController.queryTouchStatus());
        Do("down 100 100");
        // A second press at the same spot right after the first gives tapCount 2, while a press
        // after a 50-frame pause starts again at 1.
        Assert.Equal(2, GameController.queryTouchStatus().Value.tapCount);
        // isDoubleTapped takes a frame number: it is true for the next frame and false for the one
        // after.
        Assert.True(GameController.isDoubleTapped(Time.frameCount + 1));
        Assert.False(GameController.isDoubleTapped(Time.frameCount + 2));
        Do("up", "wait 50", "down 100 100");
        Assert.Equal(1, GameController.queryTouchStatus().Value.tapCount);
        Do("up", "wait 1");
        // With the pointer over the pause button's object, a press and release report no touch at
        // all.
        EventSystem.current.SetPointer(One<Button>("pause").gameObject);
        Do("down 100 100", "up");
        Assert.Null(GameController.queryTouchStatus());
        EventSystem.current.SetPointer(null);
        // The raw touch lives in Input.touches for one frame only, but its fingerId 3 is still
        // read after the list is cleared.
        Input.touches.Add(new Touch { fingerId = 3, phase = TouchPhase.Stationary });
        Do("wait 1");
        Input.touches.Clear();
        Assert.Equal(3, GameController.queryTouchStatus().Value.fingerId);
    }

    [Fact]
    public void PhasesSwitchBehavioursAndNotify()
    {
        Level();
        var phases = PhaseController.m_instance;
        var follower = One<CameraFollower>();
        var observer = One<ObserverCamera>();
        // In the starting phase the follower camera is on and the observer camera is off.
        Assert.True(follower.enabled && !observer.enabled);
        var told = new List<Phase>();
        // told records each phase passed to onPhaseSwitched, so Last is the latest notification.
        phases.onPhaseSwitched += told.Add;
        Launch();
        Do("wait 20");
        // Switching by the number 2 is expected to select PHASE_OBSERVE and swap which camera
        // behaviour is enabled.
        phases.switchPhase(2);
        Assert.True(!follower.enabled && observer.enabled);
        Assert.Equal(Phase.PHASE_OBSERVE, told.Last());
        Do("wait 1");
        // Assigning currentPhase directly, rather than calling switchPhase, still notifies within
        // a frame, restores the cameras and leaves the teddy unlaunched at the origin.
        phases.currentPhase = Phase.PHASE_PLAY;
        Do("wait 1");
        Assert.Equal(Phase.PHASE_PLAY, told.Last());
        Assert.True(follower.enabled && !observer.enabled);
        Assert.Equal(Vector2.zero, Body.position);
        Assert.False(Teddy.firstTouchApplied || Body.simulated);
    }

    [Fact]
    public void ReleasingTheFirstTapLaunches()
    {
        Level();
        Assert.False(Body.simulated);
        Assert.True(Ui.tapToStart.activeSelf);
        // Holding the first press for two frames drops no pillow; the launch happens only on
        // release.
        Do("down 400 300", "wait 2");
        Assert.Null(LevelController.Instance.pillow);
        Do("up");
        Assert.True(Body.simulated && Teddy.firstTouchApplied);
        // Heard counts console lines that equal "Sound: bounce" exactly once trimmed.
        Assert.Equal(1, Heard("bounce"));
        Assert.False(Ui.tapToStart.activeSelf);
        Assert.Equal(1, Ui.persistentGroup.alpha);
    }

    [Fact]
    public void PressDropsAPillowAndFreezesTheTeddy()
    {
        Level();
        Launch();
        // The press at (580, 120) is the one DropAside uses.
        Do("wait 5", "down 580 120");
        var at = Body.position;
        Do("wait 1");
        // One frame after the press the pillow sits at the teddy's position plus (3, -3).
        Near(at + new Vector2(3, -3), LevelController.Instance.pillow.transform.position);
        Assert.Equal("Pillows used: 1", Ui.pillowText.text);
        Assert.Equal(1, Heard("plop"));
        Assert.True(Ui.trashBin.activeSelf);
        // While the finger is down the body stops simulating and holds its position, and releasing
        // resumes it.
        Assert.False(Body.simulated);
        Assert.Equal(at, Body.position);
        Do("up");
        Assert.True(Body.simulated);
    }

    [Fact]
    public void DragTurnsThePillowAndItExpiresAfterRelease()
    {
        Level();
        Launch();
        // The lifetime is set on the prefab before the press, so the pillow spawned from it lasts
        // 0.5 s; it still exists 20 frames after release and is gone 10 frames later.
        LevelController.Instance.pillowPrefab.GetComponent<Platform>().ageInSecond = 0.5f;
        Do("down 580 120", "move 700 120", "move 700 121");
        var pillow = LevelController.Instance.pillow;
        // Dragging 120 px right turns the pillow toward 90 degrees; the lower bound is 90 - 3.6 -
        // 0.01 = 86.39, and the upper bound of 89.9 requires it to stop short of 90.
        Assert.InRange(TransformUtil.GetRotation(pillow.transform), 90 - 180 * 0.02f - 0.01f, 89.9f);
        Do("up", "wait 20");
        Assert.True(pillow);
        Do("wait 10");
        Assert.False(pillow);
        Assert.Equal(1, Heard("pillow_poof"));
    }

    [Fact]
    public void PillowDroppedOnTheTrashBinIsRemoved()
    {
        Level();
        Launch();
        // The repeated move lets the pillow sit over the trash bin for a frame, and its first
        // child's sprite turns red (230, 44, 44); moving back to (580, 120) restores white.
        Do("down 580 120", "move 740 60", "move 740 60");
        var pillow = LevelController.Instance.pillow;
        var sprite = pillow.transform.GetChild(0).GetComponent<SpriteRenderer>();
        Assert.Equal(new Color32(230, 44, 44, 255), sprite.color);
        Do("move 580 120", "wait 1");
        Assert.Equal(Color.white, sprite.color);
        // Releasing over the bin destroys the pillow, but the counter keeps reading 1.
        Do("move 740 60", "up", "wait 1");
        Assert.False(pillow);
        Assert.Equal("Pillows used: 1", Ui.pillowText.text);
        LevelController.Instance.stepBack(1);
        Assert.Equal(Vector2.zero, Body.position);
    }

    [Fact]
    public void TeddyBouncesOffPillowsAndPillowWalls()
    {
        Level();
        Launch();
        // A pillow pressed and released at (490, 390) lies in the teddy's path, so the hit comes
        // within 100 frames.
        Do("down 490 390", "up");
        var pillow = LevelController.Instance.pillow;
        var particles = pillow.GetComponentInChildren<ParticleSystem>();
        // The particle system was fetched before the pillow is destroyed, and it is checked after
        // the destruction.
        Until(() => !pillow, 100);
        Assert.True(particles.isPlaying);
        Assert.True(Teddy.GetComponent<Animator>().GetBool("hitPillow"));
        // initPos turns false after the hit, as it does after BounceCamera in the observer fact.
        Assert.False(MainCamera.Instance.initPos);
        Assert.True(Body.velocity.x < 0);
        // The PillowWall is placed 1.5 units above the body, which gives a second bounce sound and
        // a downward velocity.
        One<Boundary>("PillowWall").transform.position = Body.position + new Vector2(0, 1.5f);
        Until(() => Heard("bounce") == 2, 100);
        Assert.True(Body.velocity.y < 0);
    }

    [Fact]
    public void GhostWritesThePathIntoTheTrail()
    {
        Level();
        // Three frames without a launch are enough for the trail to hold 50 points, and the body
        // stays at the origin.
        Do("wait 3");
        var trail = Teddy.GetComponent<LineRenderer>();
        Assert.Equal(50, trail.positionCount);
        Near(new Vector2(3.54f, 3.54f), trail.GetPosition(49), 0.01f);
        Assert.Equal(Vector2.zero, Body.position);
    }

    [Fact]
    public void DeathWallKillsAndResetsTheLevel()
    {
        Level();
        // Moving the DeathWall to x 2.5 puts it where the launched teddy reaches it within 100
        // frames.
        One<Boundary>("DeathWall").transform.position = new Vector3(2.5f, 0);
        Launch();
        // A pillow dropped aside before death must be gone one frame after the teddy dies.
        var pillow = DropAside();
        Until(() => Teddy.isDead, 100);
        Assert.True(Teddy.GetComponent<Animator>().GetBool("isDead"));
        Assert.False(Teddy.GetComponent<LineRenderer>().enabled);
        Assert.Equal(1, Heard("SFX_Teddy_Death"));
        Runtime.Frame();
        Assert.False(pillow);
        // The reset takes up to 120 frames and leaves the teddy at the origin, heading along
        // initialVelocity, with tap-to-start shown and no Platform left.
        Until(() => !Teddy.isDead, 120);
        Assert.Equal(Vector2.zero, Body.position);
        Assert.Equal(Teddy.initialVelocity.normalized, Body.velocity.normalized);
        Assert.True(Ui.tapToStart.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<Platform>());
    }

    [Fact]
    public void CloudWallStopsTheTeddyThenObserves()
    {
        Level();
        // With the CloudWall at y 2.5 the body stops simulating; 90 frames later the phase is
        // still PHASE_PLAY, and it becomes PHASE_OBSERVE within 20 more frames.
        One<Boundary>("CloudWall").transform.position = new Vector3(0, 2.5f);
        Launch();
        Until(() => !Body.simulated, 100);
        Assert.True(Teddy.GetComponent<Animator>().GetBool("isDead"));
        Do("wait 90");
        Assert.Equal(Phase.PHASE_PLAY, PhaseController.m_instance.currentPhase);
        Until(() => PhaseController.m_instance.currentPhase == Phase.PHASE_OBSERVE, 20);
    }

    [Fact]
    public void SwitchOpensItsBoundariesOnce()
    {
        Level();
        Launch();
        var gate = One<Boundary>("Gate");
        // Once hit, the Gate disables itself, shows alpha 0.5 and turns its collider off.
        Until(() => !gate.enabled, 150);
        Assert.Equal(0.5f, gate.GetComponent<SpriteRenderer>().color.a);
        Assert.False(gate.GetComponent<Collider2D>().enabled);
        Assert.True(One<Switch>().GetComponentInChildren<Animator>().GetBool("Hit_Trigger"));
        // Placing the body at (3, 3) afterwards leaves the click count and the Animation count at
        // one each.
        Assert.Single(Object.FindObjectsOfType<Animation>());
        Body.position = new Vector2(3, 3);
        Do("wait 30");
        Assert.Equal(1, Heard("switch_click"));
        Assert.Single(Object.FindObjectsOfType<Animation>());
    }

    [Fact]
    public void TeddySavesAFriend()
    {
        Level();
        Do("wait 10");
        var friend = One<Collectible>("Friend1");
        Assert.True(friend.gameObject.activeSelf);
        Launch();
        Until(() => !friend.gameObject.activeSelf, 100);
        // The counter reads "1 / 2" once Friend1 is collected.
        Assert.Equal("Friends saved: 1 / 2", Ui.friendText.text);
        Assert.Equal(1, Heard("collect"));
    }

    [Fact]
    public void PowerUpMovesTheRespawnPoint()
    {
        Level();
        Launch();
        var power = One<PowerUp>();
        // The power-up disables its collider once taken, and resetLevel then respawns the teddy at
        // (6, 6) instead of the origin.
        Until(() => !power.GetComponent<Collider2D>().enabled, 150);
        Assert.True(power.GetComponent<Animator>().GetBool("activate"));
        LevelController.Instance.resetLevel();
        Assert.Equal(new Vector2(6, 6), Body.position);
    }

    [Fact]
    public void ReachingTheGoalStoresTheAchievementAndEnds()
    {
        Level();
        Launch();
        Do("wait 30");
        DropAside();
        // Putting the body at (11.2, 11.2) reaches the goal; the achievement for level 2 records
        // the one pillow from DropAside, and scene 2 stays active until scene 1 loads within 120
        // frames.
        Body.position = new Vector2(11.2f, 11.2f);
        Until(() => !Body.simulated, 50);
        Assert.Equal(1, Heard("finish"));
        Assert.Equal(1, UserData.GetInstance().getAchievement(2).pillowUsed);
        Assert.Equal(2, UserData.GetInstance().lastPlayedLevelScense);
        Assert.Equal(2, Scene);
        Until(() => Scene == 1, 120);
    }

    [Fact]
    public void EndScreenCountsDropsPillowsAndGoesOn()
    {
        Level();
        Launch();
        Do("wait 30");
        DropAside();
        Body.position = new Vector2(11.2f, 11.2f);
        Until(() => Scene == 1, 150);
        var screen = One<LevelEndScreenController>();
        Do("wait 3");
        // The end screen shows one pillow and one friend three frames after it opens.
        Assert.Equal(("1", "1"), (screen.pillows.text, screen.friends.text));
        Until(() => One<EndScreenPillow>() != null, 100);
        var particles = One<EndScreenPillow>().GetComponentInChildren<ParticleSystem>();
        Until(() => particles.isPlaying, 150);
        Assert.Single(Object.FindObjectsOfType<EndScreenPillow>());
        // Next leads to scene 3; after finishing that level, next leaves scene 1 active while
        // restart reopens scene 3.
        Do("press next");
        Until(() => Scene == 3, 120);
        Do("wait 1");
        Launch();
        Body.position = new Vector2(11.2f, 11.2f);
        Until(() => Scene == 1, 150);
        Do("wait 1", "press next");
        Assert.Equal(1, Scene);
        Do("press restart");
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void PauseIgnoresTouchesAndQuitOpensTheMenu()
    {
        Level();
        Launch();
        var game = GameController.getGameController();
        Do("press pause");
        Assert.True(game.isPaused && !Body.simulated);
        // Touches made while paused drop no pillow.
        Do("down 580 120", "up", "wait 1");
        Assert.Null(LevelController.Instance.pillow);
        Do("press pause");
        Assert.True(!game.isPaused && Body.simulated);
        // ForcePause pauses without the button, and resume undoes it just as the pause button
        // does.
        game.ForcePause();
        Assert.True(game.isPaused && !Body.simulated);
        Do("press resume");
        Assert.True(!game.isPaused && Body.simulated);
        // Going to the menu sets timeScale back from 0.5 to 1.
        Time.timeScale = 0.5f;
        Do("press menu");
        Assert.Equal((0, 1f), (Scene, Time.timeScale));
    }

    [Fact]
    public void StepBackRewindsToAnUndoState()
    {
        Level();
        Launch();
        // The position and velocity at the first pillow press are what stepBack(2) must restore
        // after a second pillow has been dropped.
        Do("wait 10", "down 580 120");
        var at = Body.position;
        var velocity = Body.velocity;
        Do("up", "wait 10");
        DropAside();
        Do("wait 10");
        LevelController.Instance.stepBack(2);
        Assert.Equal((at, velocity), (Body.position, Body.velocity));
        // The last Platform found is taken as the restored first pillow, at +(3, -3) with rotation
        // 90 to three decimals.
        var pillow = Object.FindObjectsOfType<Platform>().Last();
        Near(at + new Vector2(3, -3), pillow.transform.position);
        Assert.Equal(90, pillow.GetComponent<Rigidbody2D>().rotation, 3);
        // stepBack(1) goes back to before the launch: the body is at the origin, and no Platform
        // remains after a frame.
        LevelController.Instance.stepBack(1);
        Assert.Equal(Vector2.zero, Body.position);
        Do("wait 1");
        Assert.Empty(Object.FindObjectsOfType<Platform>());
    }

    [Fact]
    public void CameraFollowerZoomsOutAndTheRigFollows()
    {
        Level();
        var camera = Camera.main;
        Do("wait 1");
        // After one frame nextGoalIdx is no longer 0, and it stays the same on the next frame.
        int goal = One<BezierCurve>().nextGoalIdx;
        Assert.NotEqual(0, goal);
        Do("wait 1");
        Assert.Equal(goal, One<BezierCurve>().nextGoalIdx);
        // Dragging before the launch zooms the camera out past 5; 20 frames after release,
        // NewCameraScript's object sits at the body's position.
        Do("down 400 300", "move 410 300", "move 420 300");
        Assert.True(camera.orthographicSize > 5);
        Do("up", "wait 20");
        Assert.Equal(Body.position, (Vector2)One<NewCameraScript>().transform.position);
    }

    [Fact]
    public void ObserverZoomsOnDoubleTapAndMainCameraBounces()
    {
        Level();
        var observer = One<ObserverCamera>();
        PhaseController.m_instance.switchPhase(2);
        // Two quick press-release pairs in the observe phase set isZoomIn; after 110 frames the
        // size is 5 at z -10.
        Do("wait 50", "down 400 300", "up", "down 400 300", "up");
        Assert.True(observer.isZoomIn);
        Do("wait 110");
        Assert.Equal(5, observer.GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(-10, observer.transform.position.z);
        float x = observer.transform.position.x;
        // Dragging 40 px right moves the observer 2 units left, about 20 px per world unit in the
        // opposite direction.
        Do("down 400 300", "move 420 300", "move 440 300", "up");
        Assert.Equal(x - 2, observer.transform.position.x, 3);
        var main = MainCamera.Instance;
        // BounceCamera with (0, 2) clears initPos and lifts the camera; by 15 frames it is back at
        // (0, 0, -10) with initPos set.
        main.BounceCamera(new Vector2(0, 2));
        Assert.False(main.initPos);
        Do("wait 5");
        Assert.True(main.transform.localPosition.y > 0);
        Do("wait 10");
        Assert.True(main.initPos);
        Assert.Equal(new Vector3(0, 0, -10), main.transform.localPosition);
    }

    [Fact]
    public void SpeedIsCappedAndBodiesGetTheirInitialVelocity()
    {
        Level();
        Launch();
        // A speed of 20 straight down is expected to be cut to 5, and the body turned to 270
        // degrees.
        Body.velocity = new Vector2(0, -20);
        var spawned = new GameObject("Spawned");
        var body = spawned.AddComponent<Rigidbody2D>();
        // The new body is kinematic; after one frame it holds velocity (1, 2) and rotation 30,
        // which is rounded to 3 places before the comparison.
        body.isKinematic = true;
        var initial = spawned.AddComponent<ApplyInitialVelocity>();
        initial.velocity = new Vector2(1, 2);
        initial.rotation = 30;
        Do("wait 1");
        Assert.Equal(new Vector2(0, -5), Body.velocity);
        Assert.Equal(270, Body.rotation, 3);
        Assert.Equal((new Vector2(1, 2), 30f), (body.velocity, (float)System.Math.Round(body.rotation, 3)));
    }

    [Fact]
    public void SoundsPlayOnceAndMusicLoops()
    {
        Menu();
        var audio = AudioManager.GetInstance();
        // playOnce spawns a single PlayAudio child with the clip plop at pitch 1.2, which is gone
        // after 6 frames; an unknown name throws KeyNotFoundException.
        audio.playOnce("plop", 1.2f);
        var source = audio.GetComponentsInChildren<PlayAudio>().Single().GetComponent<AudioSource>();
        Assert.Equal(("plop", 1.2f), (source.clip.name, source.pitch));
        Assert.Equal(1, Heard("plop"));
        Do("wait 6");
        Assert.False(source);
        Assert.Throws<KeyNotFoundException>(() => audio.playOnce("nothing"));
        var music = audio.GetComponent<AudioSource>();
        audio.PlayMusic("Music_Background");
        Assert.True(music.clip.name == "Music_Background" && music.loop && music.isPlaying);
        // A second PlayMusic call with the clip already playing logs the loop line only once.
        audio.PlayMusic("Music_Background");
        Assert.Equal(1, Heard("Music_Background (loop)"));
    }

    [Fact]
    public void TutorialShowsTheNextSlide()
    {
        Level();
        Do("press tutorial");
        // Pressing tutorial hides slide 0 and shows slide 1.
        Assert.False(Ui.slides[0].activeSelf);
        Assert.True(Ui.slides[1].activeSelf);
    }

    [Fact]
    public void FadeSceneBlendsEachRenderedFrame()
    {
        Level();
        var fade = One<FadeScene>();
        fade.blend = 0.4f;
        // With blend 0.4, the material's _Blend reads 0.4 and each of the two frames adds one
        // blit.
        int blits = Graphics.blitCount;
        Do("wait 2");
        Assert.Equal(0.4f, fade.material.GetFloat("_Blend"));
        Assert.Equal(blits + 2, Graphics.blitCount);
    }

    [Fact]
    public void BoundaryFadesAndTurnsItsCollidersOff()
    {
        Level();
        var wall = One<Boundary>("DeathWall");
        var sprite = wall.GetComponent<SpriteRenderer>();
        // toggleOpacity clamps its input: 1.7 gives opaque white and -1 gives alpha 0.
        wall.toggleOpacity(1.7f);
        Assert.Equal(Color.white, sprite.color);
        wall.toggleOpacity(-1);
        Assert.Equal(new Color(1, 1, 1, 0), sprite.color);
        // Disabling applies opacityOnDisable, here 0.2.
        wall.opacityOnDisable = 0.2f;
        wall.enabled = false;
        Assert.Equal(0.2f, sprite.color.a);
        wall.GetComponent<Collider2D>().enabled = true;
        // A copy of the disabled wall starts at alpha 0.5 with its collider off, even though the
        // source's collider was just re-enabled; enabling the copy gives alpha 1 with the collider
        // on.
        var copy = Object.Instantiate(wall);
        Assert.Equal(0.5f, copy.GetComponent<SpriteRenderer>().color.a);
        Assert.False(copy.GetComponent<Collider2D>().enabled);
        copy.enabled = true;
        Assert.Equal(1, copy.GetComponent<SpriteRenderer>().color.a);
        Assert.True(copy.GetComponent<Collider2D>().enabled);
    }
}
