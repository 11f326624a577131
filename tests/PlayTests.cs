/*
 * Drives a fresh scene through text commands and checks its state and what it prints. SceneTest
 * points Console output at its own StringWriter, and Run clears that buffer, feeds each command to
 * scene.Do and returns only the text from that batch. Play loops in 0.1 s waits until Time.time
 * reaches a target, answering 2 whenever time is frozen. Parallel tests are turned off because
 * Console.SetOut is process-wide and Engine.Objects is static, so parallel runs would mix their
 * output and objects.
 */
using System;
using System.IO;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene from the example, played by its commands as a player would.</summary>
public abstract class SceneTest
{
    /// <summary>
    /// xUnit builds a new class instance per test, so every test starts from its own new Scene.
    /// </summary>
    protected readonly Scene scene = new Scene();
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Console.SetOut replaces the process-wide writer, so later writes from the scene land in this
    /// test's buffer.
    /// </summary>
    protected SceneTest() => Console.SetOut(output);

    protected string Run(params string[] lines)
    {
        // Without this clear, each Run would also return text from earlier calls.
        output.GetStringBuilder().Clear();
        foreach (var line in lines) scene.Do(line);
        return output.ToString();
    }

    /// <summary>Plays on to a point of scaled time, giving answer 2 to each question.</summary>
    protected string Play(float until)
    {
        var said = "";
        // The loop stops at the first 0.1 s step that reaches until, so it can run past the target
        // by up to one step.
        while (Time.time < until)
        {
            // A timeScale of 0 means a question is waiting, as QuestionFreezesTimeUntilAnswered
            // shows, and answer 2 lets time run again.
            said += Run(Time.timeScale == 0f ? "answer 2" : "", "wait 0.1");
        }
        return said;
    }

    protected static GameObject[] Bugs() => Engine.Objects.Where(o => o.CompareTag("Bug")).ToArray();

    /// <summary>
    /// The null-conditional skips root objects, which have no parent to compare.
    /// </summary>
    protected static GameObject[] Obstacles() => Engine.Objects.Where(o => o.transform.parent?.gameObject.name == "ObstacleGenerator").ToArray();

    protected static Vector3 At(string name) => Engine.Find(name).transform.position;
}

/// <summary>Each part of play, from the start.</summary>
public class PlayTests : SceneTest
{
    [Fact]
    public void StartFadesToBlackThenStartsOnce()
    {
        Run("press system Start", "wait 0.5");
        Assert.InRange(scene.overlay.color.a, 0.5f, 0.9f);
        Assert.Equal(1f, scene.titleScreen.alpha);
        // The second Start lands during the fade, yet the end state matches a single start: title
        // hidden, overlay clear, HUD shown.
        Run("wait 0.6", "press system Start", "wait 2.5");
        Assert.Equal(0f, scene.titleScreen.alpha);
        Assert.Equal(0f, scene.overlay.color.a, 3);
        Assert.Equal(1f, scene.HUD.alpha);
    }

    [Fact]
    public void QuitQuits()
    {
        Assert.Contains("quit", Run("press system Quit", "wait 1"));
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void CaptainSteersAndLeansTheBobbingKettle()
    {
        // With only stick 1 pushed, the kettle stays at x 0, sits 0.025 below its rest height
        // after 1 s, and birds[0] stays idle.
        Run("stick 1 1 0", "wait 1");
        Assert.Equal(0f, scene.kettle.transform.position.x);
        Assert.Equal(-0.025f, scene.kettle.transform.position.y, 3);
        Assert.Equal(BirdController.BirdStates.Idle, scene.birds[0].state);
        Run("stick 0 1 0", "wait 1");
        Assert.True(scene.kettle.transform.position.x > 0.4f);
        Assert.Equal(0f, scene.kettle.transform.position.y, 3);
        Assert.Equal(BirdController.BirdStates.Steering, scene.birds[0].state);
        Run("stick 0 0 0", "wait 1");
        // Once the stick is released, the tilt in z is 15 times the kettle's remaining x velocity.
        Assert.Equal(15f * scene.kettle.GetComponent<Rigidbody>().velocity.x, scene.kettle.transform.eulerAngles.z, 2);
        Assert.Equal(BirdController.BirdStates.Idle, scene.birds[0].state);
    }

    [Fact]
    public void EaterStretchesItsNeckAndEatsBugs()
    {
        var rest = At("BirdBHead");
        Run("stick 1 1 1", "wait 0.04");
        // After 0.04 s the head has moved 0.025 from its rest point.
        Assert.Equal(0.025f, (At("BirdBHead") - rest).magnitude, 3);
        Run("wait 1");
        var neck = At("BirdBHead") - scene.birds[1].transform.position;
        // 0.177 on both axes is a 45° reach of about 0.25 (0.177 × √2 ≈ 0.25), added to a head
        // that rests 0.3 above the bird.
        Assert.Equal(0.177f, neck.x, 3);
        Assert.Equal(0.177f + 0.3f, neck.y, 2);
        Assert.Equal(At("BirdBHead"), At("BirdBHeadVisual"));

        Run("press system Start", "wait 7");
        float hungerA = scene.hungerGauges.hungerA, hungerB = scene.hungerGauges.hungerB;
        // The parent object is kept because the Bug collider is its child, and the parent is what
        // gets removed.
        var bug = Engine.Find("Bug").transform.parent.gameObject;
        Assert.Equal("sound: eat at pitch 1.00\n", Run("touch Bug BirdBHead"));
        // One bite adds 0.25 to B's gauge only, and the second bite 0.02 s later plays eat2 and
        // removes the bug.
        Assert.Equal(hungerB + 0.25f, scene.hungerGauges.hungerB);
        Assert.Equal(hungerA, scene.hungerGauges.hungerA);
        Assert.Contains("sound: eat2", Run("wait 0.02", "touch Bug BirdBHead"));
        Assert.DoesNotContain(bug, Engine.Objects);
    }

    [Fact]
    public void CaptainSwitchesRoles()
    {
        // One Switch press alone changes no roles.
        Run("press 1 Switch", "wait 0.1");
        Assert.True(scene.birds[0].isCaptain);
        Run("press 0 Switch", "wait 0.1");
        Assert.All(scene.birds, b => Assert.Equal(BirdController.BirdStates.Switching, b.state));
        // Once both birds have pressed, 1.1 s of waiting finishes the swap, and the head collider
        // and head follow move to birds[0].
        Run("press 1 Switch", "wait 1.1");
        Assert.All(scene.birds, b => Assert.Equal(BirdController.BirdStates.Idle, b.state));
        Assert.False(scene.birds[0].isCaptain);
        Assert.Equal(1f, scene.birds[0].anim.GetFloat("Position"));
        Assert.Equal(0f, scene.birds[1].anim.GetFloat("Position"));
        Assert.True(scene.birds[0].headCollider.enabled && scene.birds[0].headFollow.isFollowing);
        Assert.False(scene.birds[1].headCollider.enabled || scene.birds[1].headFollow.isFollowing);
    }

    [Fact]
    public void HungerDrainsAfterStart()
    {
        Run("wait 1", "press system Start", "wait 1");
        Assert.Equal(1f, scene.hungerGauges.hungerA);
        // Both sliders read 0.9 five seconds after Start.
        Run("wait 4");
        Assert.Equal(0.9f, scene.hungerGauges.sliders[0].value, 2);
        Assert.Equal(0.9f, scene.hungerGauges.sliders[1].value, 2);
    }

    [Fact]
    public void HappyAnswerAddsOneHeart()
    {
        // Answer 1 to the question that is waiting 47 s after Start gives one heart, shown by the
        // heart1 sprite.
        Run("press system Start", "wait 47", "answer 1", "wait 3");
        Assert.Equal(1, scene.heartMeter.hearts);
        Assert.Equal("heart1", scene.heartMeter.image.sprite.name);
    }

    [Fact]
    public void QuestionFreezesTimeUntilAnswered()
    {
        // The first question comes between 45.9 s and 46.1 s after Start, and the held stick still
        // drives birds[0] at that moment.
        Assert.DoesNotContain("question", Run("press system Start", "stick 0 1 0", "wait 45.9"));
        Assert.Contains("question", Run("wait 0.2"));
        Assert.Equal(1f, scene.birds[0].moveOutput.x);
        Run("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, scene.HUD.alpha);
        Assert.Equal(0f, scene.birds[0].moveOutput.x);
        // Answer 2 plays the neutral, crow and sparrow sounds, sets every bird chirping, and
        // brings back time, the HUD and stick input.
        var said = Run("answer 2", "wait 1.5");
        Assert.Contains("sound: neutral", said);
        Assert.Contains("sound: crow", said);
        Assert.Contains("sound: sparrow", said);
        Assert.All(scene.birds, b => Assert.Equal(BirdController.BirdStates.Chirping, b.state));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, scene.HUD.alpha);
        Assert.Equal(1f, scene.birds[0].moveOutput.x);
        // The next question comes about 45 s of scaled time after the first, near 91 s, because
        // frozen time does not count.
        Assert.DoesNotContain("question", Play(90.9f));
        Assert.Contains("question", Play(91.1f));
    }

    [Fact]
    public void AmbienceBlendsThroughTheDay()
    {
        Assert.Equal("mixer: Dawn over 0 s\n", Run("wait 0.1"));
        Run("press system Start");
        Assert.DoesNotContain("mixer", Play(45.9f));
        var said = Play(182f).Split('\n').Where(l => l.StartsWith("mixer")).ToArray();
        // After the first mixer change at about 46 s, the mixer blends over 10 s each to Day,
        // Dusk, Night and Dawn by 182 s.
        Assert.Equal(new[] { "Day", "Dusk", "Night", "Dawn" }.Select(s => $"mixer: {s} over 10 s"), said);
    }

    [Fact]
    public void WorldTurnsOnceAndRestarts()
    {
        Run("press system Start");
        Play(46.1f);
        // One 45 s part of the day turns the background 90°, so 46.1 s reads 90.
        Assert.Equal(90f, scene.background.transform.eulerAngles.z, 0);
        Assert.Equal(DayManager.TimeOfDay.Day, scene.dayManager.timeOfDay);
        Play(136.1f);
        Assert.Equal(DayManager.TimeOfDay.Night, scene.dayManager.timeOfDay);
        Play(181.1f);
        Assert.Equal(DayManager.TimeOfDay.Dawn, scene.dayManager.timeOfDay);
        Assert.Contains("mixer: Day", Play(226.1f));
        // At 226.1 s, which is 180 s after the first turn, the day has gone round once and the
        // angle reads 450, or 360 + 90.
        Assert.Equal(450f, scene.background.transform.eulerAngles.z, 0);
        Assert.Equal(DayManager.TimeOfDay.Day, scene.dayManager.timeOfDay);
    }

    [Fact]
    public void ObstacleAppearsAndIsRecycled()
    {
        Run("press system Start", "wait 1.9");
        Assert.Empty(Obstacles());
        Run("wait 0.2");
        var obstacle = Obstacles().Single();
        // The obstacle appears between 1.9 s and 2.1 s after Start, with a random x in [-2, 2] and
        // a fixed y and z.
        Assert.InRange(obstacle.transform.position.x, -2f, 2f);
        Assert.Equal(0f, obstacle.transform.position.y);
        Assert.Equal(1.15f, obstacle.transform.position.z);
        Run($"touch {obstacle.name} Recycle", "wait 0.02");
        // Single also checks that recycling leaves exactly one obstacle, and that it is a new
        // object.
        Assert.NotEqual(obstacle, Obstacles().Single());
    }

    [Fact]
    public void LadybugsFlyInAtDawnAndAreRecycled()
    {
        Run("press system Start", "wait 3.4");
        Assert.Empty(Bugs());
        Run("wait 1.7");
        var bug = Bugs().First();
        Assert.Equal("Ladybug(Clone)", bug.transform.parent.gameObject.name);
        // The first bugs appear between 3.4 s and 5.1 s after Start, at a height between 0.5 and
        // 1.5.
        Assert.InRange(bug.transform.position.y, 0.5f, 1.5f);
        float z = bug.transform.position.z;
        Run("wait 1");
        // Each bug moves 1 unit toward lower z per second.
        Assert.Equal(z - 1f, bug.transform.position.z, 3);
        Run("touch Bug Recycle", "wait 0.02");
        Assert.DoesNotContain(bug, Engine.Objects);
    }

    [Fact]
    public void KettleClanksOnObstaclesByTag()
    {
        Run("press system Start", "wait 2.1");
        var obstacle = Obstacles().Single();
        var tag = Engine.Find("Obstacle").tag;
        // The clank sound is named after the obstacle's tag in lower case, and touching Recycle
        // makes no sound.
        Assert.StartsWith("sound: " + tag.ToLower(), Run($"touch {obstacle.name} Kettle"));
        Assert.Equal("", Run("touch Recycle Kettle"));
    }

    [Fact]
    public void FrameRateStaysRightWhileTimeIsFrozen()
    {
        var shown = Run("press system Start", "wait 47.5", "show");
        Assert.Contains("timeScale 0.00", shown);
        // With time frozen by a question, the frame still reports 20 ms, so frame timing does not
        // scale with timeScale.
        Assert.Contains("fps 20.0 ms (50 fps)", shown);
    }

    [Fact]
    public void HeadFollowStopsAndRestartsOnMessages()
    {
        // The messages are sent with a delay of 0, and turning follow back on lines the head
        // visual up again after one 0.02 s step.
        MessageDispatcher.SendMessage("DisableHeadFollow", 0);
        Run("stick 1 1 0", "wait 1");
        Assert.NotEqual(At("BirdBHead"), At("BirdBHeadVisual"));
        MessageDispatcher.SendMessage("EnableHeadFollow", 0);
        Run("wait 0.02");
        Assert.Equal(At("BirdBHead"), At("BirdBHeadVisual"));
    }
}
