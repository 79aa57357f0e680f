// Pet control in Level 6. Clicking an idle pet selects it (the topmost one where pets
// overlap), clicks then walk it inside its limits unless that way is disabled, a PetClickHandler
// makes it jump to that layer and answers on landing, and clicking the boy takes control back.
using UnityEngine;
using Xunit;
using static Build;

public class PetControlTests : Level6Test
{
    [Fact]
    public void ClickedPetIsSelectedAndWalksThenTheBoyTakesBack()
    {
        StartLevel6();
        PetController pet = Pet(0);
        SwitchButton front = Game.switchButtonController.frontButton;
        ClickPet(pet);
        // One frame lets the boy's hand move over the selected pet, 0.1 left of it.
        Host.Step();
        Assert.Equal(0, Game.GetSelectedPet());
        Assert.Equal(pet.charaPosition - 0.1f, Boy.hand.transform.position.x, 3);
        // The front switch button shows the pet's texture and plays its sound.
        Assert.Same(front.petTex, front.GetComponent<SpriteRenderer>().sprite);
        Assert.True(Game.switchButtonController.GetComponent<AudioSource>().isPlaying);

        ClickFloor(-2);
        Assert.True(pet.IsMoving());
        RunUntil(() => pet.IsIdle());
        // The pet stops within 0.3 of the click, and the boy stays at -6.36.
        Assert.InRange(pet.charaPosition, -2.3f, -1.7f);
        Assert.Equal(-6.36f, Boy.charaPosition, 2);

        ClickBoy();
        Assert.Equal(-1, Game.GetSelectedPet());
        Assert.Same(front.boyTex, front.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void PetWalksNoFurtherThanItsLimit()
    {
        StartLevel6();
        ClickPet(Pet(0));
        ClickFloor(20);
        RunUntil(() => Pet(0).IsIdle());
        // A click at x = 20 stops the pet between 8.8 and 9.5.
        Assert.InRange(Pet(0).charaPosition, 8.8f, 9.5f);
    }

    [Fact]
    public void PetOnTheChairCannotWalk()
    {
        StartLevel6();
        ClickPet(Pet(0));
        ClickChair();
        RunUntil(() => Pet(0).charaLayer == 1);
        // A short wait after landing lets the pet settle before its x is recorded.
        Run(0.1f);
        float x = Pet(0).charaPosition;
        ClickFloor(-5);
        Run(0.5f);
        Assert.True(Pet(0).IsIdle());
        Assert.Equal(x, Pet(0).charaPosition);
    }

    [Fact]
    public void TopmostPetIsSelectedAndSingsItsNote()
    {
        StartLevel6();
        Feed(Pet(0));
        PetController clone = Pet(1);
        // The first pet walks to the clone's x so their colliders overlap.
        ClickFloor(clone.charaPosition);
        RunUntil(() => Pet(0).IsIdle());
        Bounds a = Pet(0).colliderList[0].bounds, b = clone.colliderList[0].bounds;
        // Clicks the middle of the overlapping x range at the mean of the two centre heights; the
        // clone (index 1) wins and sings note 0, since it was made before any pull.
        Click((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) / 2, (a.center.y + b.center.y) / 2);
        Assert.Equal(1, Game.GetSelectedPet());
        Assert.True(clone.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("note sing 0", clone.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void PetJumpsToTheLaddersLayerAndTheLadderShowsItsTargetOnLanding()
    {
        StartLevel6();
        // The ladder is built at runtime: a trigger box on the pet background layer whose handler
        // sends the pet to layer 2 at the given landing point and shows the hidden top.
        GameObject top = Obj("ladder top", -4, -2, active: false);
        GameObject ladder = Obj("ladder", -4, -4, layer: PetBackgroundObject);
        ladder.Box(1, 3, trigger: true);
        ladder.Add<PetClickHandlerLadder>(l => { l.layer = 2; l.landPos = new Vector2(-5.05f, -0.5f); l.target = top; });
        // One frame lets the new ladder register before it is clicked.
        Host.Step();
        ClickPet(Pet(0));
        ClickOn(ladder.GetComponent<Collider2D>());
        RunUntil(() => Pet(0).IsJumping());
        // The ladder stays visible during the jump and is hidden on landing, when its target
        // appears.
        Assert.True(ladder.activeSelf);
        RunUntil(() => Pet(0).charaLayer == 2);
        Assert.InRange(Pet(0).charaPosition, -4.3f, -3.7f);
        Assert.False(ladder.activeSelf);
        Assert.True(top.activeSelf);
    }
}
