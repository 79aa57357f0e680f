// Level 4. The pet's layer sets its gravity and movement; enemy triggers open drawers
// with a bird or a thorn; a hit drops the pet; the boy closes open drawers; in the light the pet
// falls unless the still boy's shadow covers it; the horn clears the level. The pet's exit.
// The stool and ledge show each other on landing, so the pet climbs again after a drop.
using UnityEngine;
using Xunit;

public class Level4Tests : GameTest
{
    /// <summary>
    /// Looked up through Game on every use rather than cached, so it always reflects the pet the
    /// game currently holds.
    /// </summary>
    PetController Pet => Game.GetPet();
    /// <summary>
    /// The cast only succeeds once Level4 is the loaded level; used before Start("Level4") it
    /// throws InvalidCastException.
    /// </summary>
    LevelManagerLevel4 Level => (LevelManagerLevel4)Game.levelManager;

    static bool Exists(string name) => GameObject.Find(name) != null;
    static string State(string name) => ClipOf(Find<Animator>(name));
    /// <summary>
    /// Clicks at the pet's own x, 0.2 above its height, so the click lands on the pet and selects
    /// it.
    /// </summary>
    void SelectPet() => Click(Pet.charaPosition, Pet.charaHeight + 0.2f);
    /// <summary>
    /// Calls the level's handler directly with the trigger's component, so the drawer opens without
    /// anything walking into the trigger.
    /// </summary>
    void Trigger(string name) => Level.OnEnemyTrigger(Find<EnemyTriggerBehavior>(name));
    /// <summary>
    /// Clicks at x = -6.5, waits until the pet stands idle on the wanted layer, then lets it settle
    /// for 0.5 s; the callers use layer 3 at y = -3.8 and layer 6 at y = -0.5.
    /// </summary>
    void Climb(float y, int layer) { Click(-6.5f, y); RunUntil(() => Pet.charaLayer == layer && Pet.IsIdle()); Run(0.5f); }

    // Both walk in; the boy goes to boyAt (if given), and the pet jumps up by the stool to the ledge.
    void PetOnLedge(bool enemies = true, float boyAt = float.NaN)
    {
        Start("Level4");
        // With both trigger colliders off, nothing walking across them can open a drawer.
        if (!enemies) foreach (string t in new[] { "bird trigger", "thorn trigger" }) Find<BoxCollider2D>(t).enabled = false;
        Run(3);
        // NaN marks "no boy move"; NaN never equals itself, so the check needs float.IsNaN.
        if (!float.IsNaN(boyAt)) { Click(boyAt, -6.8f); Run(3); }
        SelectPet();
        Climb(-3.8f, 3);
        Climb(-0.5f, 6);
    }

    [Fact]
    public void PetClimbsToTheLedgeWhereABirdFromItsDrawerKnocksItDownThenClimbsAgain()
    {
        Start("Level4");
        Run(3);
        SelectPet();
        Climb(-3.8f, 3);
        // On layer 3 walking is disabled, so a click on the floor must leave the pet's x exactly
        // where it was.
        Assert.True(Pet.IsMoveDisabled());
        float x = Pet.charaPosition;
        Click(-2, -3.5f);
        Run(1);
        Assert.Equal(x, Pet.charaPosition);

        Climb(-0.5f, 6);
        Assert.False(Pet.IsMoveDisabled());
        // Reaching layer 6 gives the pet gravity scale 3, turns on the shadow collider and sets a
        // height of about -1.02.
        Assert.Equal(3, Pet.GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(Find<EdgeCollider2D>("shadowCollider").enabled);
        Assert.Equal(-1.02f, Pet.charaHeight, 2);

        // Walking right along the ledge opens drawer 0, which brings the bird and a feather.
        Click(8, -1);
        RunUntil(() => Exists("bird(Clone)"));
        Assert.StartsWith("Open", State("drawer 0"));
        Assert.True(Exists("feather(Clone)"));
        RunUntil(() => State("pet") == "PetDrop");
        RunUntil(() => Pet.charaLayer == 0 && Pet.IsIdle());
        Run(0.5f);
        // After the drop the shadow collider is off again and the pet is back near floor height,
        // about -5.85 to one decimal.
        Assert.False(Find<EdgeCollider2D>("shadowCollider").enabled);
        Assert.Equal(-5.85f, Pet.charaHeight, 1);
        // Climbing twice more checks that the stool and ledge are usable again after the drop.
        Climb(-3.8f, 3);
        Climb(-0.5f, 6);
    }

    [Fact]
    public void LowerEnemyIsIgnoredWhileAHigherIsOutUntilItHits()
    {
        PetOnLedge();
        // The thorn is opened first; the pet's walk right still ends in a drop, drawer 0 stays
        // closed, and drawer 3 closes with no thorn or plant left behind.
        Trigger("thorn trigger");
        Click(8, -1);
        RunUntil(() => State("pet") == "PetDrop");
        Assert.Equal("Closed", State("drawer 0"));
        RunUntil(() => State("drawer 3") == "Closed");
        Assert.False(Exists("thorn(Clone)") || Exists("plant(Clone)"));

        // Once that has cleared, the bird trigger works again.
        Trigger("bird trigger");
        Run(0.5f);
        Assert.True(Exists("bird(Clone)"));
    }

    [Theory]
    [InlineData("bird trigger", 0, "bird(Clone)", "High", -1.5f, -2.7f)]
    [InlineData("thorn trigger", 3, "thorn(Clone)", "Mid", 3, -3.6f)]
    public void BoyClosesAnOpenDrawerAndItsEnemyGoes(string trigger, int drawer, string enemy, string reach, float x, float y)
    {
        Start("Level4");
        Run(3);
        Trigger(trigger);
        RunUntil(() => Exists(enemy));
        // Each row pairs a trigger with its drawer (bird with 0, thorn with 3), the boy's reach
        // suffix "High" or "Mid", and the point he is sent to.
        Click(x, y);
        RunUntil(() => State("boy") == "InteractiveDrawer" + reach);
        RunUntil(() => !Exists(enemy));
        RunUntil(() => State("drawer " + drawer) == "Closed");
        // Once closed, the drawer no longer answers clicks.
        Assert.False(Find<ClickHandlerDrawer>("drawer " + drawer).isResponsable);
    }

    [Fact]
    public void PetInTheLightFalls()
    {
        PetOnLedge(enemies: false);
        // With the enemies off and the boy left where he is, the ledge at x = 4.3 is lit, so the
        // pet falls back to layer 0.
        Click(4.3f, -1);
        RunUntil(() => State("pet") == "PetFall");
        RunUntil(() => Pet.charaLayer == 0 && Pet.IsIdle());
    }

    [Fact]
    public void BoysShadowHoldsThePetOnlyWhileHeStandsStill()
    {
        // The boy stands at the same x as the pet's target, so his shadow covers it and the pet
        // stays on layer 6.
        PetOnLedge(false, 4.3f);
        Click(4.3f, -1);
        RunUntil(() => Pet.IsIdle());
        Run(1);
        Assert.Equal(6, Pet.charaLayer);

        // Clicking the boy takes control back; walking him away uncovers the pet, which starts to
        // fall while the shadow still reports being touched.
        Click(Boy.charaPosition, -4);
        Click(0, -6.8f);
        RunUntil(() => State("pet") == "PetFall");
        Assert.True(Level.playerShadow.IsTouched());
    }

    [Fact]
    public void HornClearsTheLevelOnceThenPetAndBoyLeaveForLevel6()
    {
        PetOnLedge(false, 4.3f);
        // The door's collider stays off until the horn is reached.
        Assert.False(Find<CircleCollider2D>("door").enabled);
        Click(8, -1);
        RunUntil(() => Find<ObjectState>("unicorn horn").Satisfied);
        // Pet control is withdrawn while the horn sequence plays, and the wall material shows the
        // shadow mask texture as _MaskTex.
        Assert.False(Game.petAvailable);
        Assert.Same(Level.shadowMask.texture, Level.material.GetTexture("_MaskTex"));
        RunUntil(() => Pet.charaLayer == 0 && Pet.IsIdle());
        // Control returns only once the pet is idle on the floor; after that the thorn trigger no
        // longer opens drawer 3.
        Assert.True(Game.petAvailable);
        Trigger("thorn trigger");
        Run(0.5f);
        Assert.Equal("Closed", State("drawer 3"));

        // The pet leaves first: the boy's walk ends after the splash has begun.
        SelectPet();
        Click(9, -6);
        RunUntil(() => !Game.petAvailable);
        Click(Boy.charaPosition, -4);
        Click(9, -3.8f);
        // Leaving passes through LoadingUpstairs, which records progress 8, before Level6 loads.
        RunUntil(() => Application.loadedLevelName == "LoadingUpstairs");
        Assert.Equal(8, Game.LevelProgress);
        RunUntil(() => Application.loadedLevelName == "Level6", 15);
    }

    [Fact]
    public void EyeWatchesTheWalkingBoyThenTheWalkingPet()
    {
        Start("Level4");
        Run(5);
        Rigidbody2D eye = Find<Rigidbody2D>("pupil");
        Vector2 before = eye.velocity;
        Click(7, -6.8f);
        Run(1);
        // The boy walking right raises the pupil's x velocity and leaves y unchanged to three
        // decimals.
        Assert.True(eye.velocity.x > before.x);
        Assert.Equal(before.y, eye.velocity.y, 3);

        RunUntil(() => Boy.IsIdle());
        before = eye.velocity;
        SelectPet();
        Click(-3, -6.8f);
        Run(1);
        // The pet walking left lowers the pupil's y velocity.
        Assert.True(eye.velocity.y < before.y);
    }
}
