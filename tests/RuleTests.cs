/*
 * Checks the conditions and side branches the game's jobs depend on, using the same Play helpers:
 * launch gating, trail refresh, friend counter and best-score rules, and what happens to foreign
 * bodies. Each fact re-enters through Menu or Level, so the shared instances and the captured log
 * start fresh.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;
using Object = UnityEngine.Object;

// The rules, branches and error paths the jobs rest on.
public class RuleTests
{
    [Fact]
    public void LaunchNeedsTheCameraAtRestAndThePlayPhase()
    {
        Level();
        // A launch is refused while the camera is away from rest or the phase is PHASE_PLAN, and
        // accepted only once both conditions hold.
        MainCamera.Instance.initPos = false;
        Launch();
        Assert.False(Teddy.firstTouchApplied);
        MainCamera.Instance.initPos = true;
        PhaseController.m_instance.switchPhase(Phase.PHASE_PLAN);
        Launch();
        Assert.False(Teddy.firstTouchApplied);
        PhaseController.m_instance.switchPhase(Phase.PHASE_PLAY);
        Launch();
        Assert.True(Teddy.firstTouchApplied);
    }

    [Fact]
    public void GhostTrailIsKeptWhileThePillowDoesNotTurn()
    {
        Level();
        // Both cameras are switched off so that nudging the body changes nothing but the teddy
        // itself.
        One<CameraFollower>().enabled = false;
        One<NewCameraScript>().enabled = false;
        Launch();
        // Dragging 120 px up leaves the trail's first point unchanged after the body is moved 1
        // unit left.
        Do("down 580 120", "move 580 240", "move 580 241");
        var trail = Teddy.GetComponent<LineRenderer>();
        var path = trail.GetPosition(0);
        Body.position = Body.position + new Vector2(-1, 0);
        Do("wait 3");
        Assert.Equal(path, trail.GetPosition(0));
        // A sideways drag turns the pillow and rewrites the trail; once it stops turning, the
        // trail is kept again.
        Do("move 700 120", "wait 2");
        Assert.NotEqual(path, trail.GetPosition(0));
        Do("move 590 120", "wait 2");
        path = trail.GetPosition(0);
        Body.position = Body.position + new Vector2(-1, 0);
        Do("wait 3");
        Assert.Equal(path, trail.GetPosition(0));
        Do("up");
    }

    [Fact]
    public void FriendCounterIsBlankInALevelWithoutFriends()
    {
        Menu();
        SceneManager.LoadScene(2);
        Runtime.Frame();
        // With every friend hidden, the counter text becomes empty after one frame.
        foreach (var friend in Object.FindObjectsOfType<Collectible>()) friend.gameObject.SetActive(false);
        Runtime.Frame();
        Assert.Equal("", Ui.friendText.text);
    }

    [Fact]
    public void FriendsOnlyRiseToANewBest()
    {
        // A stored best of 5 stays 5, while a stored 0 rises to the 1 collected in this run.
        foreach (var (best, stored) in new[] { (5, 5), (0, 1) })
        {
            UserData.GetInstance().setAchievement(3, new LevelAchievement { levelIndex = 3, CollectedFriends = best });
            Level(3);
            Launch();
            Body.position = new Vector2(10, 10);
            Until(() => !Body.simulated, 50);
            Assert.Equal(stored, UserData.GetInstance().getAchievement(3).CollectedFriends);
        }
    }

    [Fact]
    public void OtherBodiesEnteringThePowerUpOrTheGoalAreDestroyed()
    {
        Level();
        // A foreign body with no gravity placed on the power-up or on the goal is destroyed within
        // a frame, and the level never ends.
        foreach (var target in new Component[] { One<PowerUp>(), One<FinishLevel>() })
        {
            var crate = new GameObject("Crate");
            crate.transform.position = target.transform.position;
            crate.AddComponent<Rigidbody2D>().gravityScale = 0;
            crate.AddComponent<BoxCollider2D>();
            Do("wait 1");
            Assert.False(crate);
        }
        Assert.Equal(2, Play.Scene);
    }
}
