/*
 * Tests one bubble component alone on a bare game object, setting the clock by hand instead of
 * running a host. Each test reads how far the bubble moves in one update of a chosen length, along
 * with its scale and state, so wind, retirement, growth and tapping can be checked against exact
 * numbers.
 */
using UnityEngine;
using Xunit;

public class BubbleScriptTests
{
    readonly BubbleScript bubble;

    public BubbleScriptTests()
    {
        // Clears the engine's shared lists, so no objects from an earlier test remain.
        Engine.Reset();
        GameObject gameObject = new GameObject("bubble");
        // The renderer is added before the bubble; the forming test reads its sorting order.
        gameObject.AddComponent<SpriteRenderer>();
        bubble = gameObject.AddComponent<BubbleScript>();
        // The portrait scene's 576 by 1024 view; the retirement test shows these as the distances
        // from the centre past which a bubble retires.
        bubble.SetPerceivedCameraWidthAndHeight(576.0f, 1024.0f);
    }

    // One update of the given length, ending at the given time; returns how far the bubble moved.
    Vector3 Update(float time, float deltaTime)
    {
        // Writes the clock directly, so a jump of many seconds counts as one step.
        Time.time = time;
        Time.deltaTime = deltaTime;
        Vector3 from = bubble.GetPosition();
        bubble.UpdateThisBubble();
        return bubble.GetPosition() - from;
    }

    [Fact]
    public void TheGustRampsUpHoldsAndRampsDownAndANewBubbleDropsIt()
    {
        // Velocity (0, 10) over 0.1 seconds gives a y step of 1 each time.
        bubble.CreateAFullyFormedBubble(Vector3.zero, new Vector3(0.0f, 10.0f), 0.1f, 2);
        // Wind 100 ramps up from 10 to 14 seconds, holds to 16 and ramps down to 20: at 12 it is
        // half, 100 * 0.5 * 0.1 = 5; at 15 full, 10; at 18 half again; at 9 and 21, none.
        bubble.AddWind(new Vector3(100.0f, 0.0f), 10.0f, 14.0f, 16.0f, 20.0f);
        float[] times = { 9.0f, 12.0f, 15.0f, 18.0f, 21.0f };
        float[] pushes = { 0.0f, 5.0f, 10.0f, 5.0f, 0.0f };
        for (int i = 0; i < times.Length; i++)
        {
            Vector3 step = Update(times[i], 0.1f);
            Assert.Equal(pushes[i], step.x, 0.001f);
            Assert.Equal(1.0f, step.y, 0.001f);
        }

        // Recreating the bubble drops its wind: at 15 it would push 10 but pushes 0.
        bubble.CreateAFullyFormedBubble(Vector3.zero, Vector3.zero, 0.1f, 2);
        Assert.Equal(0.0f, Update(15.0f, 0.1f).x);
    }

    [Fact]
    public void ABubbleIsRetiredOnlyOnceFartherOutThanTheViewAcrossOrUpAndDown()
    {
        // 570 + 50 * 0.1 = 575 still floats; the next step to 580 passes 576 and retires it.
        bubble.CreateAFullyFormedBubble(new Vector3(570.0f, 0.0f), new Vector3(50.0f, 0.0f), 0.1f, 2);
        Update(1.0f, 0.1f);
        Assert.Equal(BubbleScript.BUBBLE_STATE_FLOATING, bubble.GetCurrentState());
        Update(1.1f, 0.1f);
        Assert.Equal(BubbleScript.BUBBLE_STATE_INACTIVE, bubble.GetCurrentState());
        Assert.False(bubble.GetMyGameObject().activeSelf);

        // -1020 - 5 = -1025 passes 1024 downward; creating the bubble first makes its object
        // active again.
        bubble.CreateAFullyFormedBubble(new Vector3(0.0f, -1020.0f), new Vector3(0.0f, -50.0f), 0.1f, 2);
        Assert.True(bubble.GetMyGameObject().activeSelf);
        Update(1.2f, 0.1f);
        Assert.False(bubble.GetMyGameObject().activeSelf);
    }

    [Fact]
    public void AHeldBubbleGrowsInPlaceUpToTheLargestSize()
    {
        // Sorting order 4 and starting scale 0.02; a forming bubble stays put. After 1 second the
        // scale is 0.17, so growth is 0.15 a second; ten more seconds would pass 1.6 but stop at
        // 0.35.
        bubble.StartForming(new Vector3(10.0f, 20.0f), 4, 3);
        Assert.Equal(4, bubble.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(0.02f, bubble.transform.localScale.x);
        Assert.Equal(Vector3.zero, Update(1.0f, 1.0f));
        Assert.Equal(0.17f, bubble.transform.localScale.x, 0.001f);
        Update(11.0f, 10.0f);
        Assert.Equal(0.35f, bubble.transform.localScale.x, 0.001f);
    }

    [Fact]
    public void ATapPopsAFloatingBubbleWithinItsRadiusButNotOneStillInflating()
    {
        // A bubble still forming ignores a tap at its very centre.
        bubble.StartForming(Vector3.zero, 2, 1);
        bubble.TapAtThisPosition(Vector3.zero);
        Assert.Equal(BubbleScript.BUBBLE_STATE_INFLATING, bubble.GetCurrentState());

        // 512 world units at scale 1, so 51.2 at 0.1.
        bubble.CreateAFullyFormedBubble(Vector3.zero, Vector3.zero, 0.1f, 2);
        // The radius is 512 * 0.1 = 51.2, so 52 is just outside and 51 just inside.
        bubble.TapAtThisPosition(new Vector3(52.0f, 0.0f));
        Assert.Equal(BubbleScript.BUBBLE_STATE_FLOATING, bubble.GetCurrentState());
        bubble.TapAtThisPosition(new Vector3(0.0f, 51.0f));
        Assert.Equal(BubbleScript.BUBBLE_STATE_INACTIVE, bubble.GetCurrentState());
        Assert.False(bubble.GetMyGameObject().activeSelf);
    }
}
