/*
 * Drives the figure's position, facing and animation state from calls made by other scripts and
 * from Animator clip progress. StartMoving picks a mini step, small step or walk by distance.
 * While walking, EnterWalkLoop and Update pick the walk frame that hands off to a WalkToIdle clip,
 * and EnterIdle applies the stored displacement and runs any queued target. GetImgOffset is the
 * shared lookup: it maps the current clip and frame to where the figure stands inside the
 * 5.72-wide sprite, and the position, flip, bounds and collider math all build on it.
 * animationState gates which requests are accepted, and Blink is rescheduled on each return to
 * idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {

    /// <summary>
    /// World x of the transform; the setter changes only x and keeps y and z.
    /// </summary>
    public float spritePosition {
        get { return transform.position.x; }
        set {
            Vector3 pos = transform.position;    pos.x = value;
            transform.position = pos;
        } }
    public float charaHeight {
        get { return transform.position.y; }
    }
    public float charaPosition {
        get { return ConvertSpritePositionToCharaPosition(spritePosition); } }
    /// <summary>
    /// Estimates the figure's position between table entries during mini step, small step,
    /// idle-to-walk, walk and walk-to-idle clips. It assumes a steady animLength per frame and
    /// takes animLength*(frame+1) as the distance since the clip began. It subtracts the
    /// displacement the current frame's entry already holds, then adds the rest in the facing
    /// direction. Any other clip returns charaPosition unchanged.
    /// </summary>
    public float charaSmoothPosition {
        get {
            string name;    int frame, w2iType;    float frontOffset = GetImgOffset(out name, out frame, out w2iType);
            float distance = 0, lastOffset = 0;
            float direction = IsFacingRight() ? 1 : -1;
            float estimatedChange = 0;
            List<float> lastFrame = null;    int lastFrameCount = 0;
            float animLength = 0.3075f;

            switch (name)
	        {
                case "w":
                    animLength = 0.3075f;
                    // Walk frame 0, facing right: distance 0.3075 and lastOffset 1.69 - 1.56 =
                    // 0.13, so 0.1775 is added to charaPosition.
                    lastOffset = walkFrameOffset[frame] - idleToWalkFrameOffset[1];
                    break;
                case "i2w":
                    animLength = 0.43f;
                    lastOffset = idleToWalkFrameOffset[frame] - idleFrameOffset[0];
                    break;
                case "w2i":
                    lastFrame = walkToIdleFrameOffset[w2iType];
                    lastFrameCount = lastFrame.Count;
                    // Per-frame step is the span from the walk frame where this clip starts to its
                    // last entry, spread over its entries; for type 7 that is (5.00 - 4.02) / 4 =
                    // 0.245.
                    animLength = (lastFrame[lastFrameCount - 1] - walkFrameOffset[w2iType]) / lastFrameCount;
                    lastOffset = lastFrame[frame] - walkFrameOffset[w2iType];
                    break;
                case "ms":
                    animLength = 0.20f;
                    lastOffset = miniStepFrameOffset[frame] - idleFrameOffset[0];
                    break;
                case "ss":
                    animLength = 0.2375f;
                    lastOffset = smallStepFrameOffset[frame] - idleFrameOffset[0];
                    break;
                default:
                    return charaPosition;
            }
            distance = animLength * (frame + 1);
            estimatedChange = distance - lastOffset;
            float position = charaPosition + estimatedChange * direction;
            return position;
        }
    }

    public float targetPosition {
        get { return playerEndPos; }
    }

    public float playerFlipOffset {
        get { return flipOffset; }
    }

    public LevelManager levelManager;
    public GameObject bubble;
    public Sprite selectedTexture;
    public HandController hand;
    public HintController hint;

    /// <summary>
    /// Half of this minus a frame offset converts between sprite x and figure x.
    /// </summary>
    private float spriteWidth = 5.72f;
    private float playerEndPos;
    private float newEndPos;
    private bool hasNewTarget = false;
    private Animator animator;
    private bool facingRight = true;
    private int transitionFrame = -1;        // -1 for no transition
    /// <summary>
    /// How far outside the level bound EnterLevel places the sprite before walking in.
    /// </summary>
    private float initiatePositionOffset = 5f;
    /// <summary>
    /// x shift that keeps the idle figure in place when the sprite is mirrored; -4.32 facing right,
    /// and Flip negates it.
    /// </summary>
    private float flipOffset;
    /// <summary>
    /// Distance one walk cycle covers (4.12 - 1.56 = 2.56), signed by facing; ContinueWalkLoop
    /// moves the transform by it.
    /// </summary>
    private float walkOffset;
    private float minPos, maxPos;
    private float minBlinkTime = 15;
    private float maxBlinkTime = 17;
    /// <summary>
    /// Displacement the figure covered inside the sprite during a step or walk-to-idle clip;
    /// EnterIdle moves it onto the transform so the idle frame lines up.
    /// </summary>
    private float offsetToBeSetAfterIdle = 0;
    private PolygonCollider2D playerCollider;
    /// <summary>
    /// Collider offset captured in Start; UpdateColliderPosition rebuilds the offset from this base
    /// every frame.
    /// </summary>
    private Vector2 walkColliderOffset = Vector2.zero;
    /// <summary>
    /// Shift used while the hint animation plays; EnterHint adds it and EnterIdle from HINT removes
    /// it.
    /// </summary>
    private Vector2 offsetFromIdleToHint = new Vector2(-1.51f, 0);

    private enum STATE {
        IDLE,
        MOVING,
        THINKING,
        INTERACTIVE,
        HINT,
        BLINK,
        LOOKUP,
        LOOKSIDE
    }
    private STATE animationState;
    /// <summary>
    /// Set by SetSelected; LateUpdate swaps in selectedTexture while it holds and the figure is
    /// idle, and Update clears it once the figure leaves the idle states.
    /// </summary>
    private bool showSelectedState = false;

    /// <summary>
    /// Per-frame x offsets of the figure inside the sprite, one table per clip; idleFrameOffset[0]
    /// (0.70) is the reference for every other displacement.
    /// </summary>
    private List<float> idleFrameOffset;
    private List<float> miniStepFrameOffset;
    private List<float> smallStepFrameOffset;
    private List<float> idleToWalkFrameOffset;
    private List<float> walkFrameOffset;
    /// <summary>
    /// One table per WalkToIdle_N clip, indexed by the walk frame at which that clip takes over.
    /// </summary>
    private List<List<float>> walkToIdleFrameOffset;
    /// <summary>
    /// Distance covered from idle through walk and out of WalkToIdle_i, for i 0 to 7 (0.96, 1.00,
    /// 1.00, 1.82, 1.82, 1.82, 2.60, 3.44); EnterWalkLoop and StartMoving compare the remaining
    /// distance against it.
    /// </summary>
    private List<float> walkAndTransitionTotalOffset;

    public bool IsFacingRight() { return facingRight; }
    /// <summary>
    /// BLINK, LOOKUP and LOOKSIDE count as idle, so StartMoving accepts them. StartThinking,
    /// StartLookingSide and StartLookingUp require exactly IDLE.
    /// </summary>
    public bool IsIdle() { return STATE.IDLE == animationState || STATE.BLINK == animationState || STATE.LOOKUP == animationState || STATE.LOOKSIDE == animationState; }
    public bool IsMoving() { return STATE.MOVING == animationState; }
    public bool IsThinking() { return STATE.THINKING == animationState; }

    public void Hide() {
        GetComponent<SpriteRenderer>().enabled = false;
        // Cancels the pending Blink so it can't fire while hidden; Show schedules a new one.
        CancelInvoke("Blink");
        if(hand.gameObject.activeSelf) {
            hand.Hide();
        }
    }

    public void Show() {
        GetComponent<SpriteRenderer>().enabled = true;
        Invoke("Blink", Random.Range(minBlinkTime, maxBlinkTime));
    }

    /// <summary>
    /// Recomputes minPos and maxPos from the current levelManager bounds and facing.
    /// </summary>
    public void ResetLimitation() {
        SetPositionLimitation();
    }
    
    public void SetColor(Color color) {
        GetComponent<SpriteRenderer>().color = color;
    }
    
    public void SetSelected(bool value) {
        showSelectedState = value;
        // Only true shows the hand and disables the hint; false just clears the flag.
        if(value) {
            hand.gameObject.SetActive(true);
            hand.ShowOnBoy();
            if(hint.isActiveAndEnabled) {
                hint.Disable(CharacterType.Boy);
            }
        }
    }

    public void PauseAnimation() {
        animator.enabled = false;
    }

    public void ResumeAnimation() {
        animator.enabled = true;
    }

    public void SetPosition(float posX) {
        // Sets local x, unlike spritePosition, which sets world x.
        Vector3 localPos = transform.localPosition;
        transform.localPosition = new Vector3(posX, localPos.y, localPos.z);
    }

    // In local coordinates, parent objects are scaling -1
    // It will affect charaPosition etc.,
    // calculated by spritePosition and flipOffset
    public void Flip() {
        // Non-moving clips use the stored flipOffset. Mid-move, the shift is rebuilt from the
        // current frame offset, e.g. walk frame 3 (2.82) facing right gives 2*2.82 - 5.72 = -0.08.
        float offset = flipOffset;
        if(animationState == STATE.MOVING) {
            string name;    int frame, w2iType;    float offsetNow = GetImgOffset(out name, out frame, out w2iType);
            offset = (2 * offsetNow - spriteWidth) * (facingRight ? 1 : -1);
        }
        facingRight = !facingRight;
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
        // Mirroring puts the figure's offset on the other side of the centre; shifting by 2*offset
        // - spriteWidth brings it back, so charaPosition is the same before and after.
        transform.position = new Vector3(transform.position.x + offset, transform.position.y, transform.position.z);
        // All facing-signed values change sign together. SetPositionLimitation must run after
        // flipOffset is negated, because it reads flipOffset when facing left.
        flipOffset *= -1;
        walkOffset *= -1;
        offsetToBeSetAfterIdle *= -1;
        SetPositionLimitation();
    }

    public void EnterIdle() {
        // Captured before the state is overwritten, so the branch below knows which clip just
        // finished.
        STATE lastState = animationState;
        animator.SetInteger("Frame", -1);
        animationState = STATE.IDLE;
        if(lastState == STATE.MOVING) {
            // Moves the transform by the displacement the step clip showed inside the sprite, and
            // counter-shifts the collider, so the figure stays put as the idle frame takes over.
            transform.position = new Vector3(transform.position.x + offsetToBeSetAfterIdle, transform.position.y, transform.position.z);
            SetColliderOffset(offsetToBeSetAfterIdle);
            // State is already IDLE here, which lets the queued StartMoving pass its idle check.
            if(!hasNewTarget) {
                GameManager.instance.HandlePlayerFinishWalking();
            } else {
                // A queued target that needs no move ends the walk here.
                if(!StartMoving(newEndPos)) {
                    GameManager.instance.HandlePlayerFinishWalking();
                }
                hasNewTarget = false;
            }
        } else if(lastState == STATE.HINT) {
            // Reverses the shift EnterHint applied, to both the transform and the collider.
            transform.position += new Vector3(-offsetFromIdleToHint.x * (facingRight ? 1 : -1), offsetFromIdleToHint.y, 0);
            SetColliderOffset(-offsetFromIdleToHint.x * (facingRight ? 1 : -1));
        }
        // Scheduled even when a queued move has just started; Blink only acts in IDLE, so it does
        // nothing then.
        Invoke("Blink", Random.Range(minBlinkTime, maxBlinkTime));
    }
    
    public void EnterHint() {
        transform.position += new Vector3(offsetFromIdleToHint.x * (facingRight ? 1 : -1), offsetFromIdleToHint.y, 0);
        SetColliderOffset(offsetFromIdleToHint.x * (facingRight ? 1 : -1));
    }

    /// <summary>
    /// Chooses the walk frame that hands off to a WalkToIdle clip: the first i whose midpoint with
    /// the next total exceeds the remaining distance, else 7. With 1.5 left, it fails the midpoints
    /// 0.98, 1.00 and 1.41 and passes 1.82, giving frame 3. Beyond 3.44, transitionFrame is left
    /// unchanged and the walk loop continues.
    /// </summary>
    public void EnterWalkLoop() {
        float dis = Mathf.Abs(playerEndPos - charaPosition);
        if(dis <= walkAndTransitionTotalOffset[7]) {
            transitionFrame = 7;
            for(int i = 0; i < 7; i++) {
                float lower = walkAndTransitionTotalOffset[i], upper = walkAndTransitionTotalOffset[i + 1];
                if(dis < (lower + upper) * 0.5) {
                    transitionFrame = i;
                    break;
                }
            }
        }
    }

    public void ContinueWalkLoop() {
        // Moves the transform by walkOffset and counter-shifts the collider's local offset by the
        // same amount, until UpdateColliderPosition recomputes it.
        SetColliderOffset(walkOffset);
        transform.position = new Vector3(transform.position.x + walkOffset, transform.position.y, transform.position.z);
    }

    public void EnterLevel(bool fromLeft) {
        // Spawns initiatePositionOffset outside the bound on the entry side, then walks in to 3
        // past minPos or 1 short of maxPos.
        float initPos = fromLeft ? levelManager.playerMinPos - initiatePositionOffset : levelManager.playerMaxPos + initiatePositionOffset;
        transform.position = new Vector3(initPos, transform.position.y, transform.position.z);
        StartMoving(fromLeft ? minPos + 3 : maxPos - 1);
    }

    public void StartLeaving(bool isRight) {
        // The target lies 4 beyond the limit, and breakLimitation skips the clamp that would
        // otherwise stop the figure at the edge.
        float pos = isRight ? maxPos + 4 : minPos - 4;
        StartMoving(pos, true);
    }

    public void ClearTarget() {
        hasNewTarget = false;
    }

    // Safety check:    false if out of range or already at target
    // Start first play first walk animation
    public bool StartMoving(float targetPos, bool breakLimitation = false) {
        // Do not move if is playing idle-related animations 
        if (!IsIdle()) {
            if (!GameManager.instance.isPlayerFreeMoveable) {
                return false;
            }
            // if is freemoveable, if is walking, addnewtarget
            else {
                if ( animationState != STATE.MOVING) {
                    return false;
                }
            }
        }

        // Any pending Blink is cancelled; EnterIdle schedules a new one when the movement ends.
        CancelInvoke("Blink");
        if(hint.isActiveAndEnabled) {
            hint.Disable(CharacterType.Boy);
        }
        if(animationState == STATE.MOVING) {
            string name;    int frame, w2iType;    float offsetNow = GetImgOffset(out name, out frame, out w2iType);
            // && binds tighter than ||, so a walk clip only queues when a hand-off frame is
            // pending or already passed to the Animator. i2w, or a walk with no hand-off, falls
            // through and retargets directly.
            if("w2i" == name || "ss" == name || "ms" == name || "w" == name && (transitionFrame >= 0 || animator.GetInteger("Frame") >= 0)) {
                // Dealing with mid-air-direction-change
                newEndPos = targetPos;
                // EnterIdle starts this target when the current clip finishes.
                hasNewTarget = true;
                return true;
            }
        }

        float posNow = charaPosition;
        
        // Flip
        if((targetPos >= posNow && !facingRight) ||(targetPos < posNow && facingRight)) {
            // Flip shifts the sprite so the figure keeps its place, so posNow stays usable below.
            Flip();
        }
        
        // Limitation set
        if(!breakLimitation)
        {
            // Clamping after the flip means a target beyond a bound ends at the bound. If the
            // figure is already there, the range check below returns false with the flip already
            // done.
            targetPos = Mathf.Min(targetPos, maxPos);
            targetPos = Mathf.Max(targetPos, minPos);
            
            // Range check, return false if is moving to the other direction
            if((facingRight && posNow >= targetPos) ||(!facingRight && posNow <= targetPos)){
                return false;
            }
        }
        
        // Assignment
        playerEndPos = targetPos;
        
        // Trigger combination animations
        if(animationState != STATE.MOVING) {
            float distance = Mathf.Abs(playerEndPos - posNow);
            // From the tables: mini step 1.10 - 0.70 = 0.40, small step 1.65 - 0.70 = 0.95,
            // shortest walk 0.96.
            float offsetMiniStep = miniStepFrameOffset[1] - idleFrameOffset[0];
            float offsetSmallStep = smallStepFrameOffset[3] - idleFrameOffset[0];
            float offsetWalk = walkAndTransitionTotalOffset[0];
            float direction = facingRight ? 1 : -1;

            // Each clip is picked when its length is nearest: up to 0.20 no move, below 0.675 a
            // mini step, below 0.955 a small step, else a walk. For example, 0.8 picks SmallStep
            // and stores 0.95 for EnterIdle.
            if (distance <= 0.5 * offsetMiniStep) {
                return false;
            }
            if (distance < 0.5 * (offsetMiniStep + offsetSmallStep)) {
                animator.SetTrigger("MiniStep");
                offsetToBeSetAfterIdle = offsetMiniStep * direction;
            } else if (distance < 0.5 * (offsetSmallStep + offsetWalk)) {
                animator.SetTrigger("SmallStep");
                offsetToBeSetAfterIdle = offsetSmallStep * direction;
            } else {
                // A walk's final displacement is set later, in Update, once the hand-off frame is
                // reached.
                animator.SetTrigger("Walk");
            }
        }

        // Also reached when retargeting a move in progress; then only playerEndPos changes.
        animationState = STATE.MOVING;
        return true;
    }

    public void StartThinking(BubbleContentType typeIndex) {

        if(animationState == STATE.IDLE) {
            // A negative typeIndex plays the think animation without a bubble.
            if((int)typeIndex >= 0) {
                GameObject bubbleObj = Instantiate(bubble, Vector3.zero, Quaternion.identity) as GameObject;
                bubbleObj.GetComponent<BubbleController>().SetType(CharacterType.Boy, 0, typeIndex, false);
            }
            animator.SetTrigger("Think");
            animationState = STATE.THINKING;
            CancelInvoke("Blink");
        }
    }

    public void StartInteractive (string animType) {
        // animType names an Animator trigger; there is no state check, so any state is replaced.
        animator.SetTrigger(animType);
		animationState = STATE.INTERACTIVE;
		CancelInvoke("Blink");
    }

    public void StartLookingSide(bool finishImmediately = true) {
        if (animationState == STATE.IDLE) {
            animator.SetTrigger("LookSide");
            animationState = STATE.LOOKSIDE;
            // With finishImmediately false, the look lasts until StopLookingSide is called.
            if (finishImmediately) {
                Invoke("StopLookingSide", 1.5f);
            }
            CancelInvoke("Blink");
        }
    }

    public void StopLookingSide() {
        if (animationState == STATE.LOOKSIDE) {
            // Only fires the finish trigger; animationState is not changed here.
            animator.SetTrigger("LookSideFinish");
        }
    }

    public void StartLookingUp() {
        if(animationState == STATE.IDLE) {
            animator.SetTrigger("LookUp");
            animationState = STATE.LOOKUP;
            CancelInvoke("Blink");
        }
    }
    
    public void StopLookingUp() {
        if(animationState == STATE.LOOKUP) {
            animator.SetTrigger("LookUpFinish");
        }
    }
    
    public void StartPullHandle() {
        animator.SetTrigger("PullHandle");
        animationState = STATE.INTERACTIVE;
        CancelInvoke("Blink");
    }

    public void StartStandUpPetReady() {
        // Leaves animationState unchanged, unlike most of the other Start methods.
        animator.SetTrigger("StandUpPetReady");
        CancelInvoke("Blink");
    }

    public void StartStandUpPet() {
        animator.SetTrigger("StandUpPet");
        CancelInvoke("Blink");
    }
    
    public void StartShowingHint() {
        animator.SetTrigger("Hint");
        animationState = STATE.HINT;
        CancelInvoke("Blink");
    }
    
    public void StartShowingBulb() {
        // Holds the current frame for 1.5 seconds while the bulb shows, then EnableAnimator
        // resumes it.
        animator.enabled = false;
        hint.gameObject.SetActive(true);
        hint.ShowOnBoy(true);
        Invoke("EnableAnimator", 1.5f);
    }
    private void EnableAnimator() {
        animator.enabled = true;
    }

    // Use this for initialization
    void Start () {
        // Order matters: the frame tables must exist before SetPositionLimitation, walkOffset and
        // flipOffset read them. SetPositionLimitation runs while flipOffset is still 0, which
        // works because facingRight starts true and that branch isn't taken.
        animator = GetComponent<Animator>();
        playerCollider = GetComponent<PolygonCollider2D>();
        walkColliderOffset = playerCollider.offset;
        InitializeFrameOffsets();
        SetPositionLimitation();
        // 4.12 - 1.56 = 2.56 and 2*0.70 - 5.72 = -4.32, both for facing right.
        walkOffset = walkToIdleFrameOffset[7][0] - idleToWalkFrameOffset[1];
        flipOffset = 2 * idleFrameOffset[0] - spriteWidth;
        
        GameManager.instance.player = this;
    }
	
	// Update is called once per frame
	void Update () {
        // Runs first, so the collider matches the current frame before the checks below.
        UpdateColliderPosition();
        if (showSelectedState && !IsIdle()) {
            showSelectedState = false;
        }

        // Mid-air-boy-flip
        if(animationState == STATE.MOVING && transitionFrame >= 0) {
            string name;    int frame, w2iType;    float offsetNow = GetImgOffset(out name, out frame, out w2iType);
            // Fires once, on the pending frame. It stores the matching WalkToIdle end
            // displacement, e.g. frame 3 gives 3.38 - 0.70 = 2.68 times the facing sign, and
            // passes the frame to the Animator. It then clears transitionFrame; EnterIdle resets
            // Frame to -1.
            if("w" == name && transitionFrame == frame) {
                if(frame < 0 || frame >= walkToIdleFrameOffset.Count) {
                    Debug.LogError("FRAME ERROR !!! -- " + walkToIdleFrameOffset + " " + frame);
                }
                List<float> lastFrame = walkToIdleFrameOffset[frame];
                float target = lastFrame[lastFrame.Count - 1];
                offsetToBeSetAfterIdle = target - idleFrameOffset[0];
                offsetToBeSetAfterIdle *= facingRight ? 1 : -1;
                animator.SetInteger("Frame", frame);
                transitionFrame = -1;
            }
        // Hint hand showing timing
        } else if(animationState == STATE.HINT) {
            string name;    int frame, w2iType;    float offsetNow = GetImgOffset(out name, out frame, out w2iType);
            // The Hint clip counts 33 frames, and the hint is shown at frame 12.
            if("h" == name && frame == 12) {
                hint.gameObject.SetActive(true);
                hint.ShowOnBoy();
            }
        }
	}

    void LateUpdate() {
        // LateUpdate runs after the Animator writes this frame's sprite, so the swap here is what
        // gets drawn.
        if(showSelectedState && IsIdle()) {
            SpriteRenderer renderer = GetComponent<SpriteRenderer>();
            renderer.sprite = selectedTexture;
        }
    }
    
    /// <summary>
    /// Each value is the figure's x offset within the sprite for one frame of one clip. The totals
    /// at the end derive from them, so editing a table moves step choice and hand-off frames.
    /// </summary>
    private void InitializeFrameOffsets() {
        idleFrameOffset = new List<float>(new float[] {
            0.70f
        });
        
        miniStepFrameOffset = new List<float>(new float[] {
            0.92f, 1.10f
        });
        
        smallStepFrameOffset = new List<float>(new float[] {
            0.98f, 1.25f, 1.46f, 1.65f
        });
        
        idleToWalkFrameOffset = new List<float>(new float[] {
            1.09f, 1.56f
        });
        
        walkFrameOffset = new List<float>(new float[] {
            1.69f, 1.76f, 2.28f, 2.82f, 2.97f, 3.04f, 3.50f, 4.02f
        });
        
        // Lengths differ per clip; GetImgOffset counts each clip's frames as its length minus one.
        walkToIdleFrameOffset = new List<List<float>>();
        walkToIdleFrameOffset.Add(new List<float>(new float[]{2.22f, 2.42f, 2.52f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{2.26f, 2.47f, 2.56f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{2.47f, 2.56f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{3.18f, 3.27f, 3.38f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{3.27f, 3.38f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{3.27f, 3.38f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{3.90f, 4.07f, 4.16f}));
        walkToIdleFrameOffset.Add(new List<float>(new float[]{4.12f, 4.68f, 4.88f, 5.00f}));
        
        
        // Each total is the last entry of WalkToIdle_i minus the end of IdleToWalk (1.56), e.g.
        // 5.00 - 1.56 = 3.44 for i 7.
        float offsetW2I = idleToWalkFrameOffset[1];
        walkAndTransitionTotalOffset = new List<float>();
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[0][2] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[1][2] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[2][1] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[3][2] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[4][1] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[5][1] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[6][2] - offsetW2I);
        walkAndTransitionTotalOffset.Add(walkToIdleFrameOffset[7][3] - offsetW2I);
    }

    /// <summary>
    /// Reads the first clip on layer 0 and maps it to a short name, a frame table and a frame
    /// count. The frame index is floor(count * fractional normalized time), and its table entry is
    /// returned, or entry 0 past the table's end. An unknown or missing clip returns 0 with an
    /// empty name. Example: Walk at normalized time 2.4 uses 0.4, frame floor(3.2) = 3, offset
    /// 2.82.
    /// </summary>
    public float GetImgOffset (out string name, out int frame, out int w2iType) {
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        AnimatorClipInfo[] clipInfo = animator.GetCurrentAnimatorClipInfo(0);

        float normalizedTime = state.normalizedTime;
        // Looping clips run past 1, so only the fractional part is kept.
        normalizedTime -= (int)normalizedTime;
        
        string animationName = string.Empty;
        if(clipInfo.Length > 0) {
            animationName = clipInfo[0].clip.name;
        }
        float offset = 0;
        int animationFrame = 0;
        List<float> frameOffset = null;
        
        name = string.Empty;
        frame = 0;
        w2iType = -1;

        switch(animationName) {
        case "Idle":
            name = "i";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "Think":
            name = "t";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "Blink":
            name = "b";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "LookUp":
        case "LookUpKeep":
        case "LookUpFinish":
            name = "lu";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "LookSide":
        case "LookSideKeep":
        case "LookSideFinish":
            name = "ls";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "StandUpPetReady":
        case "StandUpPet":
            name = "sup";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "StandUp":
            name = "su";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "StandUpFinish":
            name = "suf";
            frameOffset = idleFrameOffset;
            animationFrame = 1;
            break;
        case "MiniStep":
            name = "ms";
            frameOffset = miniStepFrameOffset;
            animationFrame = 1;
            break;
        case "SmallStep":
            name = "ss";
            frameOffset = smallStepFrameOffset;
            animationFrame = 3;
            break;
        case "IdleToWalk":
            name = "i2w";
            frameOffset = idleToWalkFrameOffset;
            animationFrame = 2;
            break;
        case "Walk":
            name = "w";
            frameOffset = walkFrameOffset;
            animationFrame = 8;
            break;
        case "WalkToIdle_0":
        case "WalkToIdle_1":
        case "WalkToIdle_2":
        case "WalkToIdle_3":
        case "WalkToIdle_4":
        case "WalkToIdle_5":
        case "WalkToIdle_6":
        case "WalkToIdle_7":
            name = "w2i";
            // The number after the underscore selects both the table here and the w2i case in
            // charaSmoothPosition.
            w2iType = int.Parse(animationName.Split(new char[]{'_'})[1]);
            frameOffset = walkToIdleFrameOffset[w2iType];
            // One fewer frame than entries, e.g. WalkToIdle_7 has four entries and frames 0 to 2.
            animationFrame = frameOffset.Count - 1;
            break;
        case "Hint":
            name = "h";
            frameOffset = idleFrameOffset;
            // Single-entry table: frames past 0 fall back to entry 0, while the frame number still
            // counts up toward 33.
            animationFrame = 33;
            break;
        case "InteractiveKick":
            name = "ik";
            frameOffset = idleFrameOffset;
            animationFrame = 6;
            break;
        case "InteractiveKickFinish":
            name = "ikf";
            frameOffset = idleFrameOffset;
            animationFrame = 4;
            break;
        case "InteractiveKneelDown":
            name = "ikd";
            frameOffset = idleFrameOffset;
            animationFrame = 7;
            break;
        case "InteractiveKneelUp":
            name = "iku";
            frameOffset = idleFrameOffset;
            animationFrame = 4;
            break;
        case "InteractiveHandRise":
        case "InteractiveHandRiseFinish":
            name = "ihr";
            frameOffset = idleFrameOffset;
            animationFrame = 2;
            break;
        case "InteractiveDrawerLow":
            name = "idl";
            frameOffset = idleFrameOffset;
            animationFrame = 2;
            break;
        case "InteractiveDrawerMid":
            name = "idm";
            frameOffset = idleFrameOffset;
            animationFrame = 5;
            break;
        case "InteractiveDrawerMidFinish":
            name = "idmf";
            frameOffset = idleFrameOffset;
            animationFrame = 4;
            break;
        case "InteractiveDrawerHigh":
            name = "idh";
            frameOffset = idleFrameOffset;
            animationFrame = 2;
            break;
        default:
            break;
        }

        if(frameOffset != null) {
            frame = (int)Mathf.Floor(animationFrame * normalizedTime);
            if(frame < frameOffset.Count) {
                offset = frameOffset [frame];
            } else {
                // Clips that reuse idleFrameOffset land here on every frame after 0, keeping the
                // idle offset.
                offset = frameOffset [0];
            }
        }

        return offset;
    }
    
    private void SetPositionLimitation() {
				// Converts the level bounds to figure positions. Facing right, minPos =
				// playerMinPos - (2.86 - 0.70) = playerMinPos - 2.16. Facing left, the +2.16 and
				// the subtracted flipOffset of 4.32 give the same value, so the limits don't move
				// when the figure turns.
				int dir = facingRight ? 1 : -1;
				minPos = levelManager.playerMinPos - (0.5f * spriteWidth - idleFrameOffset[0]) * dir;
				maxPos = levelManager.playerMaxPos - (0.5f * spriteWidth - idleFrameOffset[0]) * dir;
				if (!facingRight) {
						minPos -= flipOffset;
						maxPos -= flipOffset;
				}
    }
    
    private float ConvertSpritePositionToCharaPosition (float spritePos) {
	string name;        int frame, w2iType; int dir = facingRight ? 1 : -1; 
	float offsetNow = GetImgOffset(out name, out frame, out w2iType);
	// Facing right in idle: x - (2.86 - 0.70) = x - 2.16; facing left the sign flips, because the
	// figure sits on the other side of the centre.
	float pos = spritePos - (0.5f * spriteWidth - offsetNow) * dir;
	return pos; 
    }
    
    private void Blink() {
        // Not rescheduled here; the next blink is queued when EnterIdle runs again.
        if (animationState == STATE.IDLE && GameManager.instance.playerAvailable)
        {
            animator.SetTrigger("Blink");
            animationState = STATE.BLINK;
        }
    }

    private void UpdateColliderPosition() {
        string name;        int frame, w2iType;           float offsetNow = GetImgOffset(out name, out frame, out w2iType);
        // Follows the figure's drift inside the sprite relative to idle, e.g. walk frame 3 moves
        // it 2.82 - 0.70 = 2.12 from the base offset.
        Vector2 offset = new Vector2(offsetNow - idleFrameOffset[0], 0);
        playerCollider.offset = walkColliderOffset + offset;
        
        // The recompute above wipes out the hint shift that EnterHint added, so it is reapplied
        // every frame while in HINT.
        if(animationState == STATE.HINT) {
            SetColliderOffset(offsetFromIdleToHint.x * (facingRight ? 1 : -1));
        }
    }
    
    private void SetColliderOffset(float offset) {
        // Subtracts along the facing direction, countering a transform shift of the same signed
        // amount; the result lasts until the next UpdateColliderPosition.
        playerCollider.offset = playerCollider.offset - new Vector2(offset * (facingRight ? 1 : -1), 0);
    }
}
