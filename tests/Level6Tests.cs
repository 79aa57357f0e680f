// Level 6. The handle spins the note; a pet on the chair is sucked in and spat out with a
// singing clone; the stand makes the clones sing, seven singing the song fly away and satisfy the
// cat statue, whose handle turns until then and which lets the boy leave after, the pet by its exit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Level 6 from the start, with the clicks its tests share.
public abstract class Level6Test : GameTest
{
    /// <summary>
    /// Index 0 is the first pet; the clones made on the chair take higher indexes.
    /// </summary>
    protected static PetController Pet(int index) => GameManager.instance.GetPet(index);

    // With its hint manager off unless asked for (its timer shows a hint 5 s in).
    protected void StartLevel6(bool hint = false)
    {
        Start("Level6");
        // Turning the hint manager off keeps its hint from appearing in the middle of the clicks.
        Find<HintManager>("hints").enabled = hint;
        RunUntil(() => Boy.IsIdle() && Pet(0).IsIdle());
    }

    /// <summary>
    /// Clicks the centre of the collider's bounds.
    /// </summary>
    protected static void ClickOn(Collider2D c) => Click(c.bounds.center.x, c.bounds.center.y);
    protected static void ClickPet(PetController pet) => ClickOn(pet.colliderList[0]);
    /// <summary>
    /// Clicks at y = -3 on the boy's x, which selects the boy and takes control back from any pet.
    /// </summary>
    protected void ClickBoy() => Click(Boy.charaPosition, -3);
    protected static void ClickFloor(float x) => Click(x, -6.8f);
    protected static void ClickChair() => Click(-0.2f, -5.2f);
    protected static void ClickHandle() => Click(2.9f, -3.5f);

    // Sends the pet clicked at this pet's place onto the chair; returns it once it is spat out.
    protected PetController Feed(PetController at)
    {
        // The click selects whichever pet is at that spot, which may not be the one passed in, so
        // the selected index is read back.
        ClickPet(at);
        PetController pet = Pet(Game.GetSelectedPet());
        ClickChair();
        // The pet first vanishes into the machine, then comes back idle on floor layer 0.
        RunUntil(() => !pet.gameObject.activeSelf);
        RunUntil(() => pet.gameObject.activeSelf && pet.IsIdle() && pet.charaLayer == 0);
        return pet;
    }

    /// <summary>
    /// Truncates the fraction of the current loop times the frame count; for example normalizedTime
    /// 2.3 with 54 frames gives 0.3 × 54 = 16.2, so frame 16.
    /// </summary>
    protected static int Frame(Animator animator, int frames) => (int)(animator.GetCurrentAnimatorStateInfo(0).normalizedTime % 1 * frames);
    protected static bool Shown(string name) => GameObject.Find(name) != null;
}

public class Level6Tests : Level6Test
{
    [Fact]
    public void HandleChairStandAndCatStatuePlayFromTheStart()
    {
        StartLevel6();
        ClickHandle();
        // While the handle is pulled the boy is hidden; afterwards the note is 1 and he stands at
        // 3.89.
        RunUntil(() => Shown("pull handle"));
        Assert.False(Boy.GetComponent<SpriteRenderer>().enabled);
        RunUntil(() => !Shown("pull handle"));
        Assert.Equal(1, Find<NoteBehavior>("note").NoteIndex);
        Assert.Equal(3.89f, Boy.charaPosition, 2);

        ClickPet(Pet(0));
        ClickChair();
        // An occupied chair turns its collider off.
        Assert.False(Find<BoxCollider2D>("chair").enabled);
        RunUntil(() => Shown("pet(Clone)") && Pet(0).gameObject.activeSelf && Pet(0).IsIdle() && Pet(0).charaLayer == 0);
        // The first clone, index 1, carries the note the handle was set to.
        PetController clone = Pet(1);
        Assert.Equal(1, clone.Note);

        ClickBoy();
        // The boy clicks the stand at (1.2, -4.5); while the clones sing, both the boy and the
        // pets lose control.
        Click(1.2f, -4.5f);
        RunUntil(() => clone.GetComponent<AudioSource>().isPlaying);
        Assert.True(Shown("direct music"));
        Assert.False(Game.playerAvailable || Game.petAvailable);
        RunUntil(() => !Shown("direct music") && Game.playerAvailable && Game.petAvailable);

        // At the cat statue (8.6, -4.5) the statue plays its sound and shows the rotating handle,
        // the boy ends at 7.5, and the statue is not yet satisfied.
        Click(8.6f, -4.5f);
        RunUntil(() => Find<AudioSource>("cat statue").isPlaying);
        Assert.True(Shown("rotate handle"));
        Assert.True(Find<Animator>("cat statue").GetCurrentAnimatorStateInfo(0).IsName("CatStatue"));
        RunUntil(() => Game.playerAvailable);
        Assert.Equal(7.5f, Boy.charaPosition, 2);
        Assert.False(Find<ObjectState>("cat statue").Satisfied);

        // Going back to the statue from x = -2 brings the boy to the same 7.5.
        ClickFloor(-2);
        Click(8.6f, -4.5f);
        RunUntil(() => Boy.IsIdle() && Game.playerAvailable);
        Assert.Equal(7.5f, Boy.charaPosition, 2);
    }

    [Fact]
    public void HandleSpinsTheNoteOnlyWhileEnabled()
    {
        StartLevel6();
        ClickPet(Pet(0));
        ClickChair();
        // While a pet sits on the chair, the boy's pull shows no handle animation and leaves the
        // note at 0.
        RunUntil(() => Pet(0).charaLayer == 1);
        ClickBoy();
        ClickHandle();
        RunUntil(() => Boy.IsIdle() && Boy.charaPosition > 3);
        Run(1);
        Assert.False(Shown("pull handle"));
        RunUntil(() => Pet(0).gameObject.activeSelf && Pet(0).IsIdle());
        Assert.Equal(0, Find<NoteBehavior>("note").NoteIndex);
        // Once the pet is back, the handle works again.
        ClickHandle();
        RunUntil(() => Find<NoteBehavior>("note").NoteIndex == 1);
    }

    [Fact]
    public void ChairPetIsSuckedAtFrame15AndSpatFromItsNotesTubeAtFrame5WithAClone()
    {
        StartLevel6();
        ClickHandle();
        RunUntil(() => Find<NoteBehavior>("note").NoteIndex == 1 && Game.playerAvailable);
        ClickPet(Pet(0));
        ClickChair();
        RunUntil(() => !Pet(0).gameObject.activeSelf);
        // The pet disappears at frame 15 of the sucker's 54-frame loop.
        Assert.Equal(15, Frame(Find<Animator>("sucker"), 54));

        RunUntil(() => Shown("pet(Clone)"));
        PetController clone = Find<PetController>("pet(Clone)");
        float hole = GameObject.Find("hole 7").transform.position.x;
        // The clone is spat out at frame 5 of 8 of tube 7, with index 1, note 1 and the clip "note
        // sing 1".
        Assert.Equal(5, Frame(Find<Animator>("tube 7"), 8));
        Assert.Equal((1, 1, "note sing 1"), (clone.Index, clone.Note, clone.GetComponent<AudioSource>().clip.name));
        // The clone lands 0.1 to 0.5 left of hole 7, and the original later lands 0.1 to 0.5 to
        // its right with note -1.
        Assert.InRange(clone.transform.position.x, hole - 0.5f, hole - 0.1f);
        Assert.False(Pet(0).gameObject.activeSelf);

        RunUntil(() => Pet(0).gameObject.activeSelf);
        Assert.Equal(5, Frame(Find<Animator>("tube 7"), 8));
        Assert.InRange(Pet(0).transform.position.x, hole + 0.1f, hole + 0.5f);
        Assert.Equal(-1, Pet(0).Note);
    }

    [Fact]
    public void PetWaitingOnTheChairIsTakenNext()
    {
        StartLevel6();
        Feed(Pet(0));
        // After Feed the pet is still selected, so this click sends it back to the chair.
        ClickChair();
        RunUntil(() => Pet(0).charaLayer == 1 && Find<BoxCollider2D>("chair").enabled);
        // A second pet waits on the chair while the first is inside; it is taken only after the
        // first comes back.
        ClickPet(Pet(1));
        ClickChair();
        RunUntil(() => Pet(1).charaLayer == 1);
        Assert.False(Pet(0).gameObject.activeSelf);
        RunUntil(() => !Pet(1).gameObject.activeSelf);
        Assert.True(Pet(0).gameObject.activeSelf);
    }

    [Fact]
    public void NoMoreThanEightPets()
    {
        StartLevel6();
        // Eight feeds leave exactly eight pets: the original and seven clones.
        for (int i = 0; i < 8; i++) Feed(Pet(0));
        Assert.Equal(8, Object.FindObjectsOfType<PetController>().Length);
    }

    [Fact]
    public void FewerThanSevenSingersSingRightToLeftThenGiveTheBoyAndPetBack()
    {
        StartLevel6();
        Feed(Pet(0));
        Feed(Pet(0));
        PetController first = Pet(1), second = Pet(2);
        // Moves the second clone to x = -2.
        Move(second, -2);
        ClickBoy();
        Click(1.2f, -4.5f);
        RunUntil(() => Shown("direct music"));
        var singers = new List<PetController>();
        RunUntil(() =>
        {
            // Each frame adds the pets that have just started singing; Except keeps one entry per
            // pet, so the list records the order they began in.
            singers.AddRange(new[] { Pet(0), first, second }.Where(p => p.GetComponent<AudioSource>().isPlaying).Except(singers));
            return Game.playerAvailable && Game.petAvailable;
        });
        // The recorded order is second, then first; the original pet, with note -1, never sings.
        Assert.Equal(new[] { second, first }, singers);
        Assert.False(Find<ObjectState>("cat statue").Satisfied);
        Assert.True(second.gameObject.activeSelf);
    }

    void PullTo(int note)
    {
        // Each pull waits for control to be withdrawn and then given back, so the next pull starts
        // only after the note has turned.
        while (Find<NoteBehavior>("note").NoteIndex != note)
        {
            ClickBoy();
            ClickHandle();
            RunUntil(() => !Game.playerAvailable);
            RunUntil(() => Game.playerAvailable);
        }
    }

    void Move(PetController pet, float x)
    {
        ClickPet(pet);
        ClickFloor(x);
        // Selecting a pet plays its note, so this also waits for that sound to stop.
        RunUntil(() => pet.IsIdle() && !pet.GetComponent<AudioSource>().isPlaying);
    }

    // The song, right to left, is notes 0 2 4 3 2 1 2. Sung with the 0 leftmost, it is wrong.
    [Fact]
    public void SevenSingersOfTheSongFlyAwayThenTheBoyLeavesByTheCatStatueAndThePetByItsExit()
    {
        StartLevel6();
        Assert.False(Find<Collider2D>("pet exit").enabled);
        Feed(Pet(0));
        PetController zero = Pet(1);
        Move(zero, -9.5f);
        // Clone i + 2 takes notes[i] at slots[i]. With the first clone (note 0) moved to x = 8,
        // reading right to left gives 8:0, 7:2, 5.9:4, 4.8:3, 3.7:2, 2.6:1, 1.5:2, which is the
        // song.
        float[] slots = { 2.6f, 1.5f, 3.7f, 7, 4.8f, 5.9f };
        int[] notes = { 1, 2, 2, 2, 3, 4 };
        for (int i = 0; i < 6; i++)
        {
            PullTo(notes[i]);
            Feed(Pet(0));
            Move(Pet(i + 2), slots[i]);
        }
        ClickBoy();
        Click(1.2f, -4.5f);
        RunUntil(() => Shown("direct music"));
        RunUntil(() => Game.playerAvailable && Game.petAvailable);
        Assert.False(Find<ObjectState>("cat statue").Satisfied);

        Move(zero, 8);
        // The clones are gathered before they fly away, because inactive ones would not be found
        // afterwards.
        PetController[] clones = Object.FindObjectsOfType<PetController>().Where(p => p.Index > 0).ToArray();
        ClickBoy();
        Click(1.2f, -4.5f);
        RunUntil(() => Shown("wave"));
        RunUntil(() => Find<ObjectState>("cat statue").Satisfied);
        // A satisfied statue removes its handle and handle hole.
        Assert.False(Shown("cat handle") || Shown("handle hole"));
        RunUntil(() => !Shown("wave") && Game.playerAvailable && clones.All(p => !p.gameObject.activeSelf));
        Assert.True(Pet(0).gameObject.activeSelf);

        Click(8.6f, -4.5f);
        RunUntil(() => !Game.playerAvailable);
        Assert.False(Shown("rotate handle"));
        // The boy now walks past the statue, beyond x = 10, and the rotating handle no longer
        // shows.
        Assert.True(Boy.charaPosition > 10);

        LevelManager level = Game.levelManager;
        ClickPet(Pet(0));
        Click(9, -5.7f);
        // Waits until a new, non-null level manager replaces the old one; by then progress is 9.
        RunUntil(() => Game.levelManager && Game.levelManager != level);
        Assert.Equal(9, Game.LevelProgress);
    }
}
