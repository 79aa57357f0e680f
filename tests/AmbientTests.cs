// Job 26: the ambient behaviours, each on an object built here, doing over frames what its
// code says.
using System.Collections.Generic;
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
        add(go);
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void BubbleRisesFadingInAndOutThenStartsAgainFromBelow()
    {
        GameObject bubble = Make("bubble", 1, go => go.Add<BubbleBehavior>(b =>
        {
            b.range = 2; b.moveTime = 0.5f; b.vanishRange = 0.5f; b.vanishSpeed = 4; b.startInterval = 0.5f; b.timeInterval = 3;
        }));
        SpriteRenderer sprite = bubble.GetComponent<SpriteRenderer>();
        Run(0.4f);
        Assert.Equal((1, 0), (bubble.transform.position.y, sprite.color.a));
        Run(0.6f);
        Assert.InRange(bubble.transform.position.y, 1.9f, 2.1f);
        Assert.True(sprite.color.a > 0.9f);
        Run(0.6f);
        Assert.Equal((1, 0), (bubble.transform.position.y, sprite.color.a));
        Run(2.5f);
        Assert.True(bubble.transform.position.y > 1.5f);
    }

    [Fact]
    public void FloatGoesUpAndDownAndFeatherAppearsThenStraightensAndFloats()
    {
        Transform floater = Make("float", 0, go => go.Add<FloatBehavior>(f => { f.range = 0.5f; f.moveTime = 1; })).transform;
        Transform feather = Make("feather", 0, go =>
        {
            go.transform.eulerAngles = new Vector3(0, 0, 30);
            go.Add<FeatherBehavior>(f => { f.range = 0.5f; f.moveTime = 1; f.appearDistance = 2; f.appearTime = 0.5f; f.rotateTime = 1 / 60f; });
        }).transform;
        Run(1);
        Heights(1, 2);
        Run(0.55f);
        Assert.Equal(0, feather.eulerAngles.z);
        Run(0.45f);
        Heights(0, 3);
        Run(1);
        Heights(1, 2);

        void Heights(float floaterY, float featherY)
        {
            Assert.Equal(floaterY, floater.position.y, 1);
            Assert.Equal(featherY, feather.position.y, 1);
        }
    }

    [Fact]
    public void CloudMovesThenHidesAndSpeedLinesHandOnToTheNext()
    {
        GameObject cloud = Make("cloud", 0, go => go.Add<CloudBehavior>(c => { c.time = 1; c.delay = 0.5f; c.target = 3; }));
        GameObject second = Obj("line 2", active: false);
        GameObject first = Make("line 1", 0, go => go.Add<SpeedLineBehavior>(s => s.nextLine = second));
        Run(0.1f);
        Assert.Equal((false, true), (first.activeSelf, second.activeSelf));
        Run(1.3f);
        Assert.InRange(cloud.transform.position.y, 2, 2.9f);
        Run(0.2f);
        Assert.Equal(3, cloud.transform.position.y, 3);
        Assert.False(cloud.activeSelf);
    }

    [Fact]
    public void StripRepeatsItsTileByItsWidth()
    {
        GameObject tile = Obj("tile", 1, 2);
        tile.Art(2.5f, 1);
        Obj("strip").Add<StripBgBehavior>(s => { s.obj = tile; s.count = 3; });
        Host.Step();
        var xs = new List<float>();
        foreach (SpriteRenderer r in Object.FindObjectsOfType<SpriteRenderer>())
            if (r.name == "tile(Clone)") xs.Add(r.transform.position.x);
        Assert.Equal(new[] { 3.5f, 6f, 8.5f }, xs);
    }

    [Fact]
    public void ClockHandAnglesByTime()
    {
        var hand = Obj("hand").Add<ClockPointBehavior>(c => { c.baseAngle = 90; c.timeRatio = 12; });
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
        GameObject shake = Obj("shake", active: texture != null);
        shake.Art().sprite = Blank(texture ?? "s_2");
        GameObject panel = Make("panel", 1, go => go.Add<NotePanelShakingBehavior>(n => n.shakeAnim = shake));
        Host.Step();
        Assert.Equal(new Vector3(x, 1 + y, 0), panel.transform.position);
    }
}
