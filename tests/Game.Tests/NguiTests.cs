/*
 * Exercises NGUI-based widgets and the tip panel on the test frame loop: a TweenNum counting a
 * label up, a SpriteNumber placing digit sprites through its UIGrid, and TipController revealing
 * its content after its scale tween. Each test restarts FrameLoop so frame counts start from zero.
 */
using UnityEngine;
using Xunit;

public class NguiTests
{
    [Fact]
    public void TweenNumCountsLabelUpOnRealTimeThenCallsFinish()
    {
        FrameLoop.Reset();
        Time.timeScale = 0f; // a paused battle: NGUI tweens run on real time
        var go = new GameObject("num");
        UILabel label = go.AddComponent<UILabel>();
        label.text = "0";
        int finished = 0;
        // Counts from 0 to 30 over one second, 30 frames, so after 15 frames the label is near 15;
        // 13 to 16 leaves room for frame rounding.
        TweenNum tween = TweenNum.Begin(go, 1f, 30);
        EventDelegate.Add(tween.onFinished, () => finished++);

        FrameLoop.Run(15);
        Assert.InRange(int.Parse(label.text), 13, 16);
        Assert.Equal(0, finished);
        // 35 frames in all pass the tween's end. It sets the last value, calls onFinished exactly
        // once and disables itself.
        FrameLoop.Run(20);
        Assert.Equal("30", label.text);
        Assert.Equal(1, finished);
        Assert.False(tween.enabled);
    }

    [Fact]
    public void SpriteNumberShowsDigitsPlacedByItsGrid()
    {
        FrameLoop.Reset();
        var go = new GameObject("score");
        // Built inactive, and activated only after the grid and sprites are assigned.
        go.SetActive(false);
        SpriteNumber number = go.AddComponent<SpriteNumber>();
        number.grid = new GameObject("grid").AddComponent<UIGrid>();
        number.grid.transform.parent = go.transform;
        number.grid.cellWidth = 30f;
        number.grid.cellHeight = 40f;
        number.grid.maxPerLine = 2;
        number.prefix = "n";
        number.sprites = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            number.sprites[i] = new GameObject("d" + i).AddComponent<UISprite>();
            number.sprites[i].transform.parent = number.grid.transform;
        }
        go.SetActive(true);

        // 407 has three digits, so three sprites get the prefix and their digit while the fourth
        // is hidden.
        number.value = 407;
        Assert.Equal("n4 n0 n7", number.sprites[0].spriteName + " " + number.sprites[1].spriteName + " " + number.sprites[2].spriteName);
        Assert.False(number.sprites[3].gameObject.activeSelf);
        // With two cells per line, the second digit sits one 30-wide cell right and the third
        // wraps to the next line, 40 down.
        Assert.Equal(new Vector3(30f, 0f, 0f), number.sprites[1].transform.localPosition);
        Assert.Equal(new Vector3(0f, -40f, 0f), number.sprites[2].transform.localPosition);

        number.sprites[1].transform.localPosition = Vector3.zero;
        // Value 5 needs one sprite, so sprite 1 is hidden and keeps the position set just above.
        number.value = 5; // hidden digits are left out of the grid
        Assert.False(number.sprites[1].gameObject.activeSelf);
        Assert.Equal(Vector3.zero, number.sprites[1].transform.localPosition);
    }

    [Fact]
    public void TipShowsItsContentWhenTheViewsScaleTweenFinishes()
    {
        FrameLoop.Reset();
        Object.Instantiate(Resources.Load("Menu/Panel_tip"));
        TipController tip = TipController.Instance;
        tip.Show("tip12");
        FrameLoop.Run(25); // the tween runs 1 s (30 frames); ScaleFinish then shows the content 0.2 s later
        // After 25 frames the scale tween is still running, so the content is hidden. By 40 frames
        // it has shown.
        Assert.False(tip.content.gameObject.activeSelf);
        FrameLoop.Run(15);
        Assert.True(tip.content.gameObject.activeSelf);
    }
}
