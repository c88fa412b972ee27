/*
 * Drives the three animation components through simulated frames of 0.1 s each and checks
 * positions, colours and angles at set points in time. The cases are an entrance that slides and
 * fades, a delayed entrance on the Y axis, and a steady Z rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests : Stage
{
    [Fact]
    public void GameObjectAnimatorXSlidesAndFades()
    {
        // Three targets share GameObjectAnimatorX: a UI Image, a SpriteRenderer with no
        // RectTransform, and an Image whose colour animation is switched off.
        var logo = new GameObject("Logo", typeof(Image), typeof(GameObjectAnimatorX));
        var sprite = new GameObject("Sprite", typeof(SpriteRenderer), typeof(GameObjectAnimatorX));
        sprite.transform.localPosition = new Vector3(0f, 3f, 0f);
        var still = new GameObject("Still", typeof(Image), typeof(GameObjectAnimatorX));
        still.GetComponent<Image>().color = Color.gray;
        // Set writes the serialized field before the first frame runs, as a loaded scene would.
        Set(still.GetComponent<GameObjectAnimatorX>(), "animateColor", false);

        // Five frames are 0.5 s, partway through the entrance: the logo is expected at x = -125
        // and alpha 0.75.
        Frames(5);
        var rect = logo.GetComponent<RectTransform>();
        Assert.Equal(-125f, rect.anchoredPosition.x, 3);
        Assert.Equal(0.75f, logo.GetComponent<Image>().color.a, 3);

        // Six more frames bring the total to 1.1 s, by which point every animation is expected to
        // have settled.
        Frames(6);
        Assert.Equal(0f, rect.anchoredPosition.x);
        Assert.Equal(Color.white, logo.GetComponent<Image>().color);
        // The sprite gets no RectTransform added and keeps its own position, yet still ends white;
        // the still Image slides to 0 but keeps its gray.
        Assert.Null(sprite.GetComponent<RectTransform>());
        Assert.Equal(new Vector3(0f, 3f, 0f), sprite.transform.localPosition);
        Assert.Equal(Color.white, sprite.GetComponent<SpriteRenderer>().color);
        Assert.Equal(0f, still.GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal(Color.gray, still.GetComponent<Image>().color);
    }

    [Fact]
    public void UIImageAnimatorYHoldsThroughItsDelay()
    {
        // Only the animator is added, yet the asserts read a RectTransform and an Image from the
        // banner.
        var banner = new GameObject("Banner", typeof(UIImageAnimatorY));
        Set(banner.GetComponent<UIImageAnimatorY>(), "delay", 0.5f);
        var rect = banner.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(7f, 0f);

        // At 0.4 s the 0.5 s delay is not over: y holds at -100 and the image is fully clear,
        // while x stays at the 7 set above.
        Frames(4);
        Assert.Equal(new Vector2(7f, -100f), rect.anchoredPosition);
        Assert.Equal(Color.clear, banner.GetComponent<Image>().color);

        // Sixteen frames in total, 1.6 s, bring y to 0 and the colour to opaque white, with x
        // still untouched.
        Frames(12);
        Assert.Equal(new Vector2(7f, 0f), rect.anchoredPosition);
        Assert.Equal(Color.white, banner.GetComponent<Image>().color);
    }

    [Fact]
    public void SlowRotateZTurnsBySpeedAndDirection()
    {
        var clockwise = new GameObject("Clockwise").AddComponent<SlowRotateZ>();
        var counter = new GameObject("Counter").AddComponent<SlowRotateZ>();
        counter.clockwise = false;

        // One simulated second at default settings; localEulerAngles reports 0 to 360, so a
        // clockwise turn of 10° reads as 350 while the counter-clockwise one reads 10.
        Frames(10);
        Assert.Equal(350f, clockwise.transform.localEulerAngles.z, 3);
        Assert.Equal(10f, counter.transform.localEulerAngles.z, 3);
    }
}
