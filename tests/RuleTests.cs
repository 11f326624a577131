/*
 * Checks the limits that play depends on: gauges, hearts and the neck stop at their ends, stray
 * messages, touches and answers change nothing, and the bugs that appear depend on the time of
 * day.
 */
using System.Linq;
using com.ootii.Messages;
using UnityEngine;
using Xunit;

/// <summary>The clamps, ignored inputs and choices that play rests on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void GaugesHeartsAndNeckAreClamped()
    {
        Run("press system Start", "wait 1.1");
        // An increase on a gauge that is already full leaves it at 1, and 42 s more drains slider
        // 1 down to 0 and no lower.
        MessageDispatcher.SendMessage(this, "HungerMeterIncrease", 0, 0);
        Run("wait 0.02");
        Assert.Equal(1f, scene.hungerGauges.hungerA);
        Run("wait 42");
        Assert.Equal(0f, scene.hungerGauges.sliders[1].value);

        // A decrease at zero hearts leaves 0, and four increases stop at 3.
        MessageDispatcher.SendMessage("HeartDecrease", 0);
        Assert.Equal(0, scene.heartMeter.hearts);
        for (int i = 0; i < 4; i++) MessageDispatcher.SendMessage("HeartIncrease", 0);
        Assert.Equal(3, scene.heartMeter.hearts);
        Assert.Equal("heart3", scene.heartMeter.image.sprite.name);

        Run("stick 1 0 -1", "wait 1");
        // Pushing the head down leaves it at its rest height, 0.3 above the bird.
        Assert.Equal(scene.birds[1].transform.position.y + 0.3f, At("BirdBHead").y, 2);
    }

    [Fact]
    public void StrayInputsAreIgnored()
    {
        Run("press system Start", "wait 7");
        float hungerA = scene.hungerGauges.hungerA, hungerB = scene.hungerGauges.hungerB;
        // Gauge index 2, wrong touch pairs and an answer with no question waiting all leave the
        // gauges unchanged and print nothing.
        MessageDispatcher.SendMessage(this, "HungerMeterIncrease", 2, 0);
        var said = Run("touch Recycle BirdBHead", "touch Bug BirdAHead", "answer 1");
        Assert.Equal("", said);
        Assert.Equal(hungerA, scene.hungerGauges.hungerA);
        Assert.Equal(hungerB, scene.hungerGauges.hungerB);

        var obstacle = Engine.Find("Obstacle");
        // Moved to layer 0, the obstacle no longer makes the kettle clank.
        obstacle.layer = 0;
        Assert.Equal("", Run("touch Obstacle Kettle"));
    }

    [Theory]
    [InlineData(DayManager.TimeOfDay.Dawn, "Ladybug")]
    [InlineData(DayManager.TimeOfDay.Day, "Dragonfly Ladybug")]
    [InlineData(DayManager.TimeOfDay.Dusk, "Dragonfly Firefly")]
    [InlineData(DayManager.TimeOfDay.Night, "Firefly")]
    public void BugsSuitTheTimeOfDay(DayManager.TimeOfDay timeOfDay, string kinds)
    {
        Run("press system Start", "wait 1.1");
        // The time of day is forced, then 40 s of play lets several bugs appear, and their kind
        // names are compared sorted and without duplicates.
        scene.dayManager.timeOfDay = timeOfDay;
        Run("wait 40");
        var seen = Bugs().Select(o => o.transform.parent.gameObject.name.Replace("(Clone)", ""));
        Assert.Equal(kinds, string.Join(" ", seen.Distinct().OrderBy(n => n)));
    }
}
