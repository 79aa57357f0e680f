// The ambient behaviours, those of Level 2 in its scene and the others each on an
// object built here, doing over frames what its code says.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Build;

public class AmbientTests : GameTest
{
    // Builds an inactive object, lets the caller add to it, then activates it as a scene would.
    static GameObject Make(string name, float y, System.Action<GameObject> add)
    {
        GameObject go = Obj(name, 0, y, active: false);
        go.Art();
        // The object is still inactive while add sets the fields, so the added behaviours see
        // those values when SetActive(true) starts them.
        add(go);
        go.SetActive(true);
        return go;
    }

    // Level 2: the stove's bubble rises fading in and out, then again from below; the moth floats
    // up and down; the cloud rises and hides; the floor repeats its board by its width.
    [Fact]
    public void Level2BubbleMothCloudAndFloorDoTheirJobs()
    {
        Start("Level2");
        Transform bubble = GameObject.Find("stove bubble 0").transform, moth = GameObject.Find("moth").transform;
        GameObject cloud = GameObject.Find("cloud 0");
        SpriteRenderer sprite = bubble.GetComponent<SpriteRenderer>();
        // Seven floorboard clones sit 4 apart, from -6 to 18. That spacing is what the floor's
        // repeat of its board must give.
        Assert.Equal(new[] { -6f, -2, 2, 6, 10, 14, 18 },
            Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == "floorboard(Clone)").Select(r => r.transform.position.x));
        // The runs below add up, so the checks fall at 0.5, 1, 1.4, 2, 4.5 and 13.5 seconds after
        // the start.
        Run(0.5f);
        Assert.Equal(5, moth.position.y, 1);
        // The tuple is compared exactly, so at 0.5 s the bubble must sit at -2.8 with an alpha of
        // exactly 0.
        Assert.Equal((-2.8f, 0), (bubble.position.y, sprite.color.a));
        Run(0.5f);
        Assert.Equal(4.5f, moth.position.y, 1);
        Run(0.4f);
        // At 1.4 s the bubble is near -2 and almost opaque; by 2 s it is again at -2.8 and
        // invisible.
        Assert.InRange(bubble.position.y, -2.2f, -1.8f);
        Assert.True(sprite.color.a > 0.9f);
        Run(0.6f);
        Assert.Equal((-2.8f, 0), (bubble.position.y, sprite.color.a));
        Run(2.5f);
        Assert.True(bubble.position.y > -2.3f);
        Assert.InRange(cloud.transform.position.y, 5.5f, 8);
        Run(9);
        // By 13.5 s the cloud has stopped at 8.5 and is hidden.
        Assert.Equal(8.5f, cloud.transform.position.y, 3);
        Assert.False(cloud.activeSelf);
    }

    [Fact]
    public void FeatherAppearsThenStraightensAndFloats()
    {
        Transform feather = Make("feather", 0, go =>
        {
            go.transform.eulerAngles = new Vector3(0, 0, 30);
            go.Add<FeatherBehavior>(f => { f.range = 0.5f; f.moveTime = 1; f.appearDistance = 2; f.appearTime = 0.5f; f.rotateTime = 1 / 60f; });
        }).transform;
        // At 1 s the feather has risen by appearDistance to about 2, and at 1.55 s it is upright.
        // At 2 s it is near 3, and at 3 s it is near 2 again.
        Run(1);
        Assert.Equal(2, feather.position.y, 1);
        Run(0.55f);
        Assert.Equal(0, feather.eulerAngles.z);
        Run(0.45f);
        Assert.Equal(3, feather.position.y, 1);
        Run(1);
        Assert.Equal(2, feather.position.y, 1);
    }

    [Fact]
    public void SpeedLinesHandOnToTheNext()
    {
        GameObject second = Obj("line 2", active: false);
        GameObject first = Make("line 1", 0, go => go.Add<SpeedLineBehavior>(s => s.nextLine = second));
        // One tenth of a second is enough for the first line to hand over to the second.
        Run(0.1f);
        Assert.Equal((false, true), (first.activeSelf, second.activeSelf));
    }

    [Fact]
    public void ClockHandAnglesByTime()
    {
        var hand = Obj("hand").Add<ClockPointBehavior>(c => { c.baseAngle = 90; c.timeRatio = 12; });
        // No frame runs, so the 270-degree angle comes from SetTime alone.
        hand.SetTime(6);
        Assert.Equal(270, hand.transform.eulerAngles.z, 3);
    }

    [Theory]
    [InlineData(1, 1, false)]
    [InlineData(3, 2, true)]
    [InlineData(-1, 0, false)]
    public void DoorMoonShowsItsSpriteAndIsSatisfiedPastTheLast(int index, int sprite, bool satisfied)
    {
        var sprites = new List<Sprite> { Blank("moon 0"), Blank("moon 1"), Blank("moon 2") };
        GameObject moon = Make("door moon", 0, go => { go.Add<ObjectState>(); go.Add<DoorMoonBehavior>(d => d.spriteList = sprites); });
        // There are three sprites. Index 1 shows moon 1 and is unsatisfied; index 3 is past the
        // last, shows moon 2 and is satisfied; index -1 shows moon 0.
        moon.GetComponent<DoorMoonBehavior>().SetIndex(index);
        Assert.Same(sprites[sprite], moon.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(satisfied, moon.GetComponent<ObjectState>().Satisfied);
    }

    [Theory]
    [InlineData("s_2", -0.02f, 0.02f)]
    [InlineData("s_3", 0, 0.04f)]
    [InlineData("s_4", 0.02f, 0.02f)]
    [InlineData("s_0", 0, 0)]
    [InlineData(null, 0, 0)]
    public void NotePanelOffsetsByTheShakeSprite(string texture, float x, float y)
    {
        // With a null texture the shake object is inactive, and its s_2 sprite then gives no
        // offset, unlike the active s_2 case.
        GameObject shake = Obj("shake", active: texture != null);
        shake.Art().sprite = Blank(texture ?? "s_2");
        GameObject panel = Make("panel", 1, go => go.Add<NotePanelShakingBehavior>(n => n.shakeAnim = shake));
        // One frame is enough for the offset to reach the panel, which was made at y 1.
        Host.Step();
        Assert.Equal(new Vector3(x, 1 + y, 0), panel.transform.position);
    }
}
