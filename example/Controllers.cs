// The animator controllers of the characters and the parts every level shares, with the clip
// names, triggers and parameters the scripts use and their behaviours on the states they serve.
// Clips run at 12 frames a second.
using UnityEngine;

public static class Controllers
{
    public const float Frame = 1f / 12f;

    static readonly string[] Interactive = { "InteractiveKick", "InteractiveKneelDown", "InteractiveHandRise",
        "InteractiveDrawerLow", "InteractiveDrawerMid", "InteractiveDrawerHigh" };

    // The boy: Walk runs IdleToWalk, then the Walk loop until PlayerController sets Frame to the
    // walk frame that hands over to WalkToIdle_Frame.
    public static RuntimeAnimatorController Boy()
    {
        var c = new RuntimeAnimatorController("Boy").Parameter("Frame", -1)
            .State("Idle", Frame, true, new IdleBehavior())
            .State("Blink", 4 * Frame).State("Think", 24 * Frame)
            .State("MiniStep", 2 * Frame).State("SmallStep", 4 * Frame)
            .State("IdleToWalk", 2 * Frame).State("Walk", 8 * Frame, true, new WalkBehavior())
            .State("LookSide", 3 * Frame).State("LookSideKeep", Frame, true).State("LookSideFinish", 3 * Frame)
            .State("LookUp", 3 * Frame).State("LookUpKeep", Frame, true).State("LookUpFinish", 3 * Frame)
            .State("Hint", 33 * Frame, false, new HintBehavior())
            .State("StandUpPetReady", Frame, true).State("StandUpPet", 12 * Frame)
            .State("InteractiveKick", 6 * Frame, false, new InteractiveCompleteBehavior()).State("InteractiveKickFinish", 4 * Frame)
            .State("InteractiveKneelDown", 7 * Frame, false, new InteractiveCompleteBehavior()).State("InteractiveKneelUp", 4 * Frame)
            .State("InteractiveHandRise", 2 * Frame, false, new InteractiveCompleteBehavior()).State("InteractiveHandRiseFinish", 2 * Frame)
            .State("InteractiveDrawerLow", 2 * Frame, false, new InteractiveCompleteBehavior())
            .State("InteractiveDrawerMid", 5 * Frame, false, new InteractiveCompleteBehavior()).State("InteractiveDrawerMidFinish", 4 * Frame)
            .State("InteractiveDrawerHigh", 2 * Frame, false, new InteractiveCompleteBehavior());
        int[] w2iFrames = { 3, 3, 2, 3, 2, 2, 3, 4 };
        for (int i = 0; i < 8; i++)
            c.State("WalkToIdle_" + i, w2iFrames[i] * Frame).On("Walk", "WalkToIdle_" + i, "Frame=" + i).After("WalkToIdle_" + i, "Idle");
        foreach (string t in new[] { "Blink", "Think", "MiniStep", "SmallStep", "LookSide", "LookUp", "Hint", "StandUpPetReady", "StandUpPet" })
            c.On("Any", t, t);
        foreach (string t in Interactive) c.On("Any", t, t);
        return c.On("Any", "IdleToWalk", "Walk").After("IdleToWalk", "Walk").After("Walk", "Walk", "Frame<0")
            .After("Blink", "Idle").After("Think", "Idle").After("MiniStep", "Idle").After("SmallStep", "Idle")
            .After("LookSide", "LookSideKeep").On("LookSideKeep", "LookSideFinish", "LookSideFinish").After("LookSideFinish", "Idle")
            .After("LookUp", "LookUpKeep").On("LookUpKeep", "LookUpFinish", "LookUpFinish").After("LookUpFinish", "Idle")
            .After("Hint", "Idle").After("StandUpPet", "Idle")
            .After("InteractiveKick", "InteractiveKickFinish").After("InteractiveKickFinish", "Idle")
            .After("InteractiveKneelDown", "InteractiveKneelUp").After("InteractiveKneelUp", "Idle")
            .After("InteractiveHandRise", "InteractiveHandRiseFinish").After("InteractiveHandRiseFinish", "Idle")
            .After("InteractiveDrawerLow", "Idle").After("InteractiveDrawerMid", "InteractiveDrawerMidFinish")
            .After("InteractiveDrawerMidFinish", "Idle").After("InteractiveDrawerHigh", "Idle");
    }

    // The pet: the Walk bool drives the walk loop; the other moves are triggers.
    public static RuntimeAnimatorController Pet()
    {
        var c = new RuntimeAnimatorController("Pet")
            .State("PetIdle", Frame, true, new PetIdleBehavior()).State("PetBlink", 4 * Frame).State("PetSing", 12 * Frame)
            .State("PetIdleToWalk", Frame).State("PetWalk", 8 * Frame, true, new PetWalkBehavior()).State("PetWalkToIdle", 2 * Frame)
            .State("PetJump", 9 * Frame).State("PetJumpSD", 8 * Frame)
            .State("PetFall", 4 * Frame, false, new PetFallBehavior()).State("PetDrop", 11 * Frame, false, new PetDropBehavior())
            .State("PetSpit", 12 * Frame).State("PetDisappear", 15 * Frame).State("PetHint", 17 * Frame);
        foreach (string t in new[] { "Blink", "Sing", "Jump", "JumpSD", "Fall", "Drop", "Spit", "Disappear", "Hint" })
            c.On("Any", "Pet" + t, t);
        foreach (string s in new[] { "PetBlink", "PetSing", "PetWalkToIdle", "PetJump", "PetJumpSD", "PetFall", "PetDrop", "PetSpit", "PetHint" })
            c.After(s, "PetIdle");
        return c.On("PetIdle", "PetIdleToWalk", "Walk=true").On("PetBlink", "PetIdleToWalk", "Walk=true")
            .On("PetSing", "PetIdleToWalk", "Walk=true").After("PetIdleToWalk", "PetWalk")
            .After("PetWalk", "PetWalk", "Walk=true").On("PetWalk", "PetWalkToIdle", "Walk=false");
    }

    // A thought bubble: appears, stays (icon shown) until Stop, then finishes and is destroyed.
    public static RuntimeAnimatorController Bubble() => new RuntimeAnimatorController("Bubble")
        .State("Appear", 4 * Frame).State("Stay", Frame, true, new BubbleStayBehavior())
        .State("Finish", 4 * Frame, false, new BubbleFinishBehavior()).State("Gone", Frame)
        .After("Appear", "Stay").On("Stay", "Finish", "Stop").After("Finish", "Gone");

    // The hint over a character: the bulb flashes (clickable) or the exclamation mark shows once.
    public static RuntimeAnimatorController Hint() => new RuntimeAnimatorController("Hint")
        .State("Show", Frame, true).State("Bulb", 8 * Frame, true, new HintBulbBehavior()).State("Single", 12 * Frame)
        .On("Any", "Bulb", "Bulb").On("Any", "Single", "Single");

    // A one-shot animation: idle, then Trigger plays it once with its behaviours on the state.
    public static RuntimeAnimatorController OneShot(string name, string trigger, float length, params StateMachineBehaviour[] behaviours) =>
        new RuntimeAnimatorController(name).State("Idle", Frame, true).State(name, length, false, behaviours)
            .On("Idle", name, trigger).After(name, "Idle");

    // A leave animation: its second state runs the behaviour.
    public static RuntimeAnimatorController Leave(string name, StateMachineBehaviour behaviour) =>
        new RuntimeAnimatorController(name).State("Begin", Frame).State("Leave", 12 * Frame, false, behaviour).After("Begin", "Leave");
}
