/*
 * Moves a 2D pet sprite through a state machine kept in animationState, which runs alongside
 * Animator triggers and bools. The drawn character sits at a horizontal offset from the transform
 * that changes with every clip and frame; GetImgOffset looks that offset up from the current clip
 * name and normalized time. charaPosition, the collider offsets and Flip all correct for it.
 * Public Start* methods begin an action, Update polls the playing frame to apply jump, fall and
 * drop motion, and EnterIdle, EnterFall, EnterDrop, EnterWalkToIdle and ContinueWalkLoop shift the
 * transform so the character keeps its place when clips change. Finished moves are reported to
 * GameManager by pet index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a SpriteRenderer, Animator, Rigidbody2D and AudioSource on the same object, plus
/// levelManager, hand, hint and exactly two entries in colliderList. Awake stores the base offsets
/// of the first two colliders, and UpdateColliderPosition pairs each collider with one of them.
/// </summary>
public class PetController : MonoBehaviour
{
	public float spritePosition
	{
		get
		{
			// Raw transform x. Because of the per-frame image offset, this is not where the
			// character is drawn.
			return base.transform.position.x;
		}
	}

	public float charaPosition
	{
		get
		{
			// Adds the current frame's image offset, signed by facing. For example, facing right
			// in the idle clip with transform x = 3 gives 3 + 1.14 = 4.14. All movement targets
			// and distances are measured in this space.
			return this.ConvertSpritePositionToCharaPosition(this.spritePosition);
		}
	}

	public float charaHeight
	{
		get
		{
			// Raw transform y, with no per-frame correction.
			return base.transform.position.y;
		}
	}

	public float BaseHeight
	{
		get
		{
			return this.baseHeight;
		}
		set
		{
			this.baseHeight = value;
		}
	}

	public int BaseSortingOrder
	{
		get
		{
			return this.baseSortingOrder;
		}
		set
		{
			this.baseSortingOrder = value;
		}
	}

	public int charaLayer
	{
		get
		{
			return this.currentLayer;
		}
	}

	/// <summary>
	/// Defaults to -1, and SetSelected starts singing only when the note is 0 or more.
	/// </summary>
	public int Note
	{
		get
		{
			return this.note;
		}
		set
		{
			this.note = value;
		}
	}

	public int Index
	{
		get
		{
			return this.petIndex;
		}
		set
		{
			this.petIndex = value;
		}
	}

	public bool IsSelectable
	{
		get
		{
			return this.isSelectable;
		}
		set
		{
			this.isSelectable = value;
		}
	}

	public bool IsFacingRight()
	{
		return this.facingRight;
	}

	public bool IsIdle()
	{
		// Blinking and singing count as idle, so a move, fall or hint can start from them.
		return STATE_IDLE == this.animationState || STATE_BLINKING == this.animationState || STATE_SINGING == this.animationState;
	}

	public bool IsMoving()
	{
		return STATE_MOVING == this.animationState;
	}

	public bool IsJumping()
	{
		return STATE_JUMPING == this.animationState || STATE_JUMPING_SD == this.animationState;
	}

	public void FlipPet()
	{
		this.Flip();
	}

	public bool IsMoveDisabled()
	{
		// True only when both directions are blocked. StartMoving checks each flag on its own,
		// against the facing direction.
		return this.moveToRightDisabled && this.moveToLeftDisabled;
	}

	public void Hide()
	{
		this.GetComponent<SpriteRenderer>().enabled = false;
		// Stops the self-rescheduling Blink chain while hidden. Show starts a new chain.
		base.CancelInvoke("Blink");
		if (this.hand.gameObject.activeSelf)
		{
			this.hand.Hide();
		}
	}

	public void Show()
	{
		this.GetComponent<SpriteRenderer>().enabled = true;
		base.Invoke("Blink", UnityEngine.Random.Range(this.minBlinkTime, this.maxBlinkTime));
	}

	public void SetColor(Color color)
	{
		base.GetComponent<SpriteRenderer>().color = color;
	}

	public void DisableMoving(bool isRight, bool disable)
	{
		if (isRight)
		{
			this.moveToRightDisabled = disable;
		}
		else
		{
			this.moveToLeftDisabled = disable;
		}
	}

	/// <summary>
	/// Does nothing when the value is unchanged or the sprite is hidden, so a hidden pet can't
	/// become selected. Deselecting only clears the flags and does not hide the hand.
	/// </summary>
	public void SetSelected(bool value)
	{
		if (this.isSelected == value)
		{
			return;
		}
		if (!this.GetComponent<SpriteRenderer>().enabled)
		{
			return;
		}
		this.isSelected = value;
		this.showSelectedState = value;
		if (value)
		{
			this.hand.gameObject.SetActive(true);
			this.hand.ShowOnPet(this.Index);
			// Sings only when a note has been assigned and the pet is idle, blinking or already
			// singing.
			if (this.note >= 0 && this.IsIdle())
			{
				this.StartSinging();
			}
			if (this.hint.isActiveAndEnabled)
			{
				this.hint.Disable(CharacterType.Pet);
			}
		}
	}

	/// <summary>
	/// Runs as a clip ends. It first shifts the transform by the offset for the state being left,
	/// so the idle frame appears where the last frame was. It then starts a drop-down jump if the
	/// pet is still not on its target layer, and otherwise goes idle.
	/// </summary>
	public void EnterIdle()
	{
		if (STATE_MOVING == this.animationState)
		{
			// Difference between the last walk-to-idle frame and the idle frame. Facing right,
			// this is 2.37 - 1.14 = 1.23.
			float offsetX = (this.walkToIdleFrameOffset[1] - this.idleFrameOffset[0]) * ((!this.facingRight) ? -1 : 1);
			base.transform.position += new Vector3(offsetX, 0f, 0f);
			this.SetColliderOffset(offsetX);
			// A target queued by StartMoving during the walk-to-idle clip. TriggerIdle must run
			// first so StartMoving's idle check accepts the new move.
			if (this.hasNewTarget)
			{
				this.TriggerIdle();
				this.StartMoving(this.newEndPos, this.targetLayer, false);
				this.hasNewTarget = false;
				return;
			}
			// Reaching a different layer is not a finish yet. That case falls through to the jump
			// below, and GameManager is told after the jump ends.
			if (this.currentLayer == this.targetLayer)
			{
				GameManager.instance.HandlePetFinishMoving(this.petIndex);
			}
		}
		else if (this.animationState == STATE_JUMPING)
		{
			base.transform.position += new Vector3(this.offsetFromJumpToIdle.x * ((!this.facingRight) ? -1 : 1), this.offsetFromJumpToIdle.y, 0f);
			// Resets the frame guard so Update applies the first frame of the next jump.
			this.lastJumpFrame = -1f;
			this.currentLayer = this.targetLayer;
			GameManager.instance.HandlePetFinishMoving(this.petIndex);
		}
		else if (STATE_JUMPING_SD == this.animationState)
		{
			base.transform.position += new Vector3(this.offsetFromJumpSDToIdle.x * ((!this.facingRight) ? -1 : 1), this.offsetFromJumpSDToIdle.y, 0f);
			this.lastJumpFrame = -1f;
			this.currentLayer = this.targetLayer;
			GameManager.instance.HandlePetFinishMoving(this.petIndex);
		}
		else if (STATE_FALLING == this.animationState)
		{
			base.transform.position += new Vector3(this.offsetFromFallToIdle.x * ((!this.facingRight) ? -1 : 1), this.offsetFromFallToIdle.y, 0f);
			this.currentLayer = 0;
			this.targetLayer = 0;
			// Falling made collider 0 a trigger. It collides again once the pet is back on the
			// ground.
			this.colliderList[0].isTrigger = false;
		}
		else if (STATE_DROPPING == this.animationState)
		{
			base.transform.position += new Vector3(this.offsetFromDropToIdle.x * ((!this.facingRight) ? -1 : 1), this.offsetFromDropToIdle.y, 0f);
			this.currentLayer = 0;
			this.targetLayer = 0;
			this.colliderList[0].isTrigger = false;
		}
		else if (STATE_SPITTING == this.animationState)
		{
			// Spitting lands with the drop offsets and, unlike fall and drop, leaves both
			// colliders as triggers.
			base.transform.position += new Vector3(this.offsetFromDropToIdle.x * ((!this.facingRight) ? -1 : 1), this.offsetFromDropToIdle.y, 0f);
			this.currentLayer = 0;
			this.targetLayer = 0;
			this.colliderList[0].isTrigger = true;
			this.colliderList[1].isTrigger = true;
		}
		// A pending layer change turns the end of a walk into a jump. Example: the walk toward a
		// higher layer stopped short by jumpSDOffset, and the jump covers the rest.
		if (this.currentLayer != this.targetLayer)
		{
			this.TriggerJumpSD();
		}
		else
		{
			this.TriggerIdle();
		}
	}

	/// <summary>
	/// Applies the walk correction saved by StartFalling, then the mirrored idle-to-fall shift.
	/// </summary>
	public void EnterFall()
	{
		base.transform.position += new Vector3(this.offsetToBeSetAfterFinishWalking, 0f, 0f);
		base.transform.position += new Vector3(this.offsetFromIdleToFall.x * ((!this.facingRight) ? -1 : 1), this.offsetFromIdleToFall.y, 0f);
	}

	public void EnterDrop()
	{
		base.transform.position += new Vector3(this.offsetToBeSetAfterFinishWalking, 0f, 0f);
		base.transform.position += new Vector3(this.offsetFromIdleToDrop.x * ((!this.facingRight) ? -1 : 1), this.offsetFromIdleToDrop.y, 0f);
	}

	/// <summary>
	/// Applies the correction that StopMoving computed from the frame where walking was stopped. It
	/// moves both the transform and the colliders.
	/// </summary>
	public void EnterWalkToIdle()
	{
		this.SetColliderOffset(this.offsetToBeSetAfterFinishWalking);
		base.transform.position += new Vector3(this.offsetToBeSetAfterFinishWalking, 0f, 0f);
	}

	/// <summary>
	/// Each walk loop moves the transform forward by walkOffset, which is 2.28 - 1.18 = 1.1 when
	/// facing right. Flip negates it when facing left.
	/// </summary>
	public void ContinueWalkLoop()
	{
		this.SetColliderOffset(this.walkOffset);
		base.transform.position += new Vector3(this.walkOffset, 0f, 0f);
	}

	public void EnterLevel(bool fromLeft)
	{
		// Starts initiatePositionOffset (4) units outside the player's range on the entry side,
		// then walks to one unit inside the pet's range.
		float x = (!fromLeft) ? (this.levelManager.playerMaxPos + this.initiatePositionOffset) : (this.levelManager.playerMinPos - this.initiatePositionOffset);
		base.transform.position = new Vector3(x, base.transform.position.y, base.transform.position.z);
		this.StartMoving(new Vector2((!fromLeft) ? (this.maxPos - 1f) : (this.minPos + 1f), 0f), this.currentLayer, false);
	}

	/// <summary>
	/// Returns true when the move is started, queued or retargeted, and false when it is refused.
	/// targetPos.y is used only as the landing height for a layer change.
	/// </summary>
	public bool StartMoving(Vector2 targetPos, int layer = 0, bool breakLimitation = false)
	{
		if (!this.IsIdle())
		{
			// A pet that is already walking can be retargeted only when GameManager allows free
			// movement. Any other non-idle state refuses.
			if (!GameManager.instance.isPetFreeMoveable || STATE_MOVING != this.animationState)
			{
				return false;
			}
		}
		if (this.hint.isActiveAndEnabled)
		{
			this.hint.Disable(CharacterType.Pet);
		}
		if (STATE_MOVING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			// During walk-to-idle the transform is about to be corrected by EnterIdle, so the
			// target is stored and EnterIdle starts the new walk afterwards.
			if ("w2i" == clipName)
			{
				this.newEndPos = targetPos;
				this.targetLayer = layer;
				this.hasNewTarget = true;
				return true;
			}
		}
		// Uses the current facing, before the flip below. A pet facing a blocked side on the same
		// layer refuses any same-layer target.
		if (this.facingRight && this.moveToRightDisabled)
		{
			if (this.currentLayer == layer)
			{
				return false;
			}
		}
		else if (!this.facingRight && this.moveToLeftDisabled && this.currentLayer == layer)
		{
			return false;
		}
		float currentPos = this.charaPosition;
		float endPos = targetPos.x;
		float y = targetPos.y;
		// Turns toward the target before the clamp, so minPos and maxPos already match the new
		// facing.
		if ((endPos >= currentPos && !this.facingRight) || (endPos < currentPos && this.facingRight))
		{
			this.Flip();
		}
		if (!breakLimitation)
		{
			// Clamps to the limits for the current facing. A target within walkToIdleOffset (2.37
			// - 2.2 = 0.17) on the same layer is refused, because the walk would stop at once.
			endPos = Mathf.Min(endPos, this.maxPos);
			endPos = Mathf.Max(endPos, this.minPos);
			float distance = Mathf.Abs(endPos - currentPos);
			if (distance <= this.walkToIdleOffset && layer == this.currentLayer)
			{
				return false;
			}
		}
		this.playerEndPos = endPos;
		this.targetLayer = layer;
		// A layer change is handled as a drop-down jump. The jump clip itself carries the
		// character jumpSDOffset forward (1.82 - 1.14 = 0.68).
		if (layer != this.currentLayer || (STATE_MOVING == this.animationState && layer != this.targetLayer))
		{
			this.playerEndHeight = y;
			this.jumpOffsetToDecrease = this.jumpOffset - Mathf.Abs(this.playerEndPos - currentPos);
			this.jumpSDOffsetToDecrease = this.jumpSDOffset - Mathf.Abs(this.playerEndPos - currentPos);
			// Farther than 0.68: the pet walks to a point 0.68 short of the target, and EnterIdle
			// then starts the jump. Example: target 2.0 units to the right gives a walk of 1.32.
			if (this.jumpSDOffsetToDecrease < 0f)
			{
				this.playerEndPos -= this.jumpSDOffset * ((endPos <= currentPos) ? -1 : 1);
				if (this.IsIdle())
				{
					this.TriggerWalk();
				}
			}
			else
			{
				// Within 0.68: the pet jumps at once, and Update pulls back the positive leftover
				// (0.68 minus the distance) over the jump frames.
				this.TriggerJumpSD();
			}
		}
		else if (this.IsIdle())
		{
			this.TriggerWalk();
		}
		else
		{
			// The pet is already walking on this layer, so only playerEndPos changes and Update
			// stops at the new target.
			Debug.Log("Nothing is done");
		}
		return true;
	}

	/// <summary>
	/// Only acts while walking. The walk itself ends once the Animator leaves the walk loop after
	/// Walk goes false.
	/// </summary>
	public void StopMoving()
	{
		if (STATE_MOVING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			float imgOffset = this.GetImgOffset(out clipName, out frame);
			// Gap from the current frame's offset to the first walk-to-idle frame, stored with the
			// sign opposite to facing. EnterWalkToIdle later adds it to the transform, and Flip
			// negates it.
			this.offsetToBeSetAfterFinishWalking = (this.walkToIdleFrameOffset[0] - imgOffset) * ((!this.facingRight) ? 1 : -1);
			// The Animator is still on an idle or sing clip, so no walk-to-idle clip will play.
			// The state is reset here, and a pending layer change jumps directly.
			if ("i" == clipName || "si" == clipName)
			{
				this.animationState = STATE_IDLE;
				if (this.currentLayer != this.targetLayer)
				{
					this.TriggerJumpSD();
				}
			}
			this.animator.SetBool("Walk", false);
		}
	}

	/// <summary>
	/// Allowed only from idle-like states or walking. Making collider 0 a trigger stops it from
	/// producing collision responses while the pet falls.
	/// </summary>
	public void StartFalling()
	{
		if (!this.IsIdle())
		{
			if (!this.IsMoving())
			{
				return;
			}
		}
		string clipName = string.Empty;
		int frame;
		float imgOffset = this.GetImgOffset(out clipName, out frame);
		// Gap from the current frame's offset to the idle offset, applied later by EnterFall.
		this.offsetToBeSetAfterFinishWalking = (this.idleFrameOffset[0] - imgOffset) * ((!this.facingRight) ? 1 : -1);
		this.colliderList[0].isTrigger = true;
		// Restores the base sorting order, which the jump triggers set to 0.
		base.GetComponent<SpriteRenderer>().sortingOrder = this.baseSortingOrder;
		this.animator.SetTrigger("Fall");
		this.animator.SetBool("Walk", false);
		this.animationState = STATE_FALLING;
		// Clears any rotation so the fall clip plays upright.
		base.transform.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Same sequence as StartFalling, with the Drop trigger and state. EnterDrop applies the saved
	/// offset.
	/// </summary>
	public void StartDropping()
	{
		if (!this.IsIdle())
		{
			if (!this.IsMoving())
			{
				return;
			}
		}
		string clipName = string.Empty;
		int frame;
		float imgOffset = this.GetImgOffset(out clipName, out frame);
		this.offsetToBeSetAfterFinishWalking = (this.idleFrameOffset[0] - imgOffset) * ((!this.facingRight) ? 1 : -1);
		this.colliderList[0].isTrigger = true;
		base.GetComponent<SpriteRenderer>().sortingOrder = this.baseSortingOrder;
		this.animator.SetTrigger("Drop");
		this.animator.SetBool("Walk", false);
		this.animationState = STATE_DROPPING;
		base.transform.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Like StartDropping, but it leaves the colliders alone. EnterIdle later makes both of them
	/// triggers.
	/// </summary>
	public void StartSpitting()
	{
		if (!this.IsIdle())
		{
			if (!this.IsMoving())
			{
				return;
			}
		}
		string clipName = string.Empty;
		int frame;
		float imgOffset = this.GetImgOffset(out clipName, out frame);
		this.offsetToBeSetAfterFinishWalking = (this.idleFrameOffset[0] - imgOffset) * ((!this.facingRight) ? 1 : -1);
		base.GetComponent<SpriteRenderer>().sortingOrder = this.baseSortingOrder;
		this.animator.SetTrigger("Spit");
		this.animator.SetBool("Walk", false);
		this.animationState = STATE_SPITTING;
		base.transform.eulerAngles = Vector3.zero;
	}

	/// <summary>
	/// No state check: it plays the AudioSource and sing clip from whatever state the pet is in.
	/// </summary>
	public void StartSinging()
	{
		base.GetComponent<AudioSource>().Play();
		this.animator.SetTrigger("Sing");
		this.animationState = STATE_SINGING;
	}

	public void StartDisappearing()
	{
		// Update watches this clip and hands over to the vanish movement at frame 4.
		this.animator.SetTrigger("Disappear");
		this.animationState = STATE_DISAPPEARING;
	}

	public void StartShowingHint()
	{
		// Only from idle-like states. Update shows the hint object at frame 9 of the clip.
		if (!this.IsIdle())
		{
			return;
		}
		this.animator.SetTrigger("Hint");
		this.animationState = STATE_HINT;
	}

	private void EnableShadow()
	{
		// Looks the object up by name on every call. It needs one active object named
		// shadowCollider with an EdgeCollider2D.
		GameObject.Find("shadowCollider").GetComponent<EdgeCollider2D>().enabled = true;
	}

	private void DisableShadow()
	{
		GameObject.Find("shadowCollider").GetComponent<EdgeCollider2D>().enabled = false;
	}

	/// <summary>
	/// The frame tables must be built before the derived offsets below. SetPositionLimitation can
	/// run here because facing is still right, so flipOffset, not yet set, is not read.
	/// </summary>
	private void Awake()
	{
		this.animator = base.GetComponent<Animator>();
		this.InitializeFrameOffsets();
		this.SetPositionLimitation();
		this.walkOffset = this.walkToIdleFrameOffset[0] - this.idleToWalkFrameOffset[0];
		// Derived distances, facing right: jumpOffset = 1.84 - 1.14 = 0.70, jumpSDOffset = 1.82 -
		// 1.14 = 0.68, flipOffset = 2.28.
		this.jumpOffset = this.jumpFrameOffset[8] - this.idleFrameOffset[0];
		this.jumpSDOffset = this.jumpSDFrameOffset[7] - this.idleFrameOffset[0];
		this.flipOffset = 2f * this.idleFrameOffset[0];
		this.walkToIdleOffset = this.walkToIdleFrameOffset[1] - this.walkFrameOffset[7];
		// The starting height becomes the ground height that falls and drops land back on.
		this.playerEndHeight = this.charaHeight;
		this.baseHeight = this.charaHeight;
		this.walkColliderOffsets = new List<Vector2>();
		// Base collider offsets. UpdateColliderPosition adds the per-frame shift to these every
		// frame.
		this.walkColliderOffsets.Add(this.colliderList[0].offset);
		this.walkColliderOffsets.Add(this.colliderList[1].offset);
		base.Invoke("Blink", UnityEngine.Random.Range(this.minBlinkTime, this.maxBlinkTime));
	}

	private void Start()
	{
		// Registers with GameManager after all Awake calls, so GameManager.instance is used only
		// from Start onward.
		GameManager.instance.AddPet(this);
	}

	private void Update()
	{
		// Runs first so the colliders follow the frame the Animator is showing.
		this.UpdateColliderPosition();
		if (this.showSelectedState)
		{
			// The selected sprite is shown only until the pet first leaves idle. It does not come
			// back until the next selection.
			if (!this.IsIdle())
			{
				this.showSelectedState = false;
			}
		}
		if (STATE_MOVING == this.animationState)
		{
			// Stops within walkToIdleOffset (0.17) of the target, so the walk-to-idle clip covers
			// the rest.
			float distance = Mathf.Abs(this.playerEndPos - this.charaPosition);
			if (distance <= this.walkToIdleOffset)
			{
				this.StopMoving();
			}
		}
		else if (STATE_JUMPING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			// Vertical distance still to climb, less the 1.34 that the jump clip's offset into
			// idle adds.
			float heightToGo = this.playerEndHeight - this.charaHeight - this.jumpHeightOffset[2];
			float offsetY = 0f;
			float offsetX = 0f;
			// Update runs many times per animation frame, so this guard applies each frame's
			// offset once.
			if (this.lastJumpFrame == frame)
			{
				return;
			}
			this.lastJumpFrame = frame;
			// Frame 4 lifts by 1.2/1.73 of the height still to go. Frame 5 lifts by 0.53/1.73 of
			// the height still to go at that point.
			if (frame == 4)
			{
				offsetY = heightToGo * this.jumpHeightOffset[0] / this.jumpHeightOffset[1];
			}
			else if (frame == 5)
			{
				offsetY = heightToGo * (this.jumpHeightOffset[1] - this.jumpHeightOffset[0]) / this.jumpHeightOffset[1];
			}
			// The clip carries the character jumpOffset forward. When the target is closer, the
			// leftover is pulled back in proportion to each frame's step. Example: the step from
			// frame 2 to 3 (index 3 minus index 2) is 1.33 - 1.18 = 0.15, or 0.15/0.70 of the
			// leftover.
			if (this.jumpOffsetToDecrease > 0f && frame > 1)
			{
				offsetX = -this.jumpOffsetToDecrease * ((this.jumpFrameOffset[frame - 1] - this.jumpFrameOffset[frame - 2]) / this.jumpOffset);
				offsetX *= ((!this.facingRight) ? -1 : 1);
			}
			base.transform.position += new Vector3(offsetX, offsetY, 0f);
		}
		else if (STATE_JUMPING_SD == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			float heightToGo = this.playerEndHeight - this.charaHeight - this.jumpHeightOffset[2];
			float offsetY = 0f;
			float offsetX = 0f;
			if (this.lastJumpFrame == frame)
			{
				return;
			}
			this.lastJumpFrame = frame;
			if (frame == 4)
			{
				offsetY = heightToGo * this.jumpHeightOffset[0] / this.jumpHeightOffset[1];
			}
			else if (frame == 5)
			{
				offsetY = heightToGo * (this.jumpHeightOffset[1] - this.jumpHeightOffset[0]) / this.jumpHeightOffset[1];
			}
			// Same as the jump above, using the drop-down jump's table. Example: leftover 0.38 and
			// step 0.15 give 0.38 × 0.15 / 0.68 ≈ 0.084 backward on frame 4.
			if (this.jumpSDOffsetToDecrease > 0f && frame > 1)
			{
				offsetX = -this.jumpSDOffsetToDecrease * ((this.jumpSDFrameOffset[frame - 1] - this.jumpSDFrameOffset[frame - 2]) / this.jumpSDOffset);
				offsetX *= ((!this.facingRight) ? -1 : 1);
			}
			base.transform.position += new Vector3(offsetX, offsetY, 0f);
		}
		else if (STATE_FALLING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			if ("f" == clipName)
			{
				Rigidbody2D body = base.GetComponent<Rigidbody2D>();
				// At frame 1 the Animator is disabled, which freezes the clip and leaves the
				// transform to the Rigidbody2D. On reaching the landing height, the body is
				// stopped, y is snapped and the clip resumes. Example: baseHeight 0 snaps y to
				// -0.236, and EnterIdle's +0.236 lands the pet at exactly 0.
				if (this.charaHeight <= this.baseHeight - this.offsetFromFallToIdle.y)
				{
					if (!this.animator.enabled)
					{
						body.gravityScale = 0f;
						body.velocity = Vector2.zero;
						this.animator.enabled = true;
						// The snap also sets z to 0.
						base.transform.position = new Vector3(base.transform.position.x, this.baseHeight - this.offsetFromFallToIdle.y, 0f);
					}
				}
				else if (frame == 1 && this.animator.enabled)
				{
					this.animator.enabled = false;
				}
			}
		}
		else if (STATE_DROPPING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			if ("d" == clipName)
			{
				Rigidbody2D body = base.GetComponent<Rigidbody2D>();
				// Same landing as the fall, with the drop offsets and the freeze at frame 3.
				if (this.charaHeight <= this.baseHeight - this.offsetFromDropToIdle.y)
				{
					if (!this.animator.enabled)
					{
						body.gravityScale = 0f;
						body.velocity = Vector2.zero;
						this.animator.enabled = true;
						base.transform.position = new Vector3(base.transform.position.x, this.baseHeight - this.offsetFromDropToIdle.y, 0f);
					}
				}
				else if (frame == 3 && this.animator.enabled)
				{
					this.animator.enabled = false;
				}
			}
		}
		else if (STATE_SPITTING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			if ("s" == clipName)
			{
				Rigidbody2D body = base.GetComponent<Rigidbody2D>();
				// Same landing as the drop, with the freeze at frame 4.
				if (this.charaHeight <= this.baseHeight - this.offsetFromDropToIdle.y)
				{
					if (!this.animator.enabled)
					{
						body.gravityScale = 0f;
						body.velocity = Vector2.zero;
						this.animator.enabled = true;
						base.transform.position = new Vector3(base.transform.position.x, this.baseHeight - this.offsetFromDropToIdle.y, 0f);
					}
				}
				else if (frame == 4 && this.animator.enabled)
				{
					this.animator.enabled = false;
				}
			}
		}
		else if (STATE_DISAPPEARING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			// The disappear clip is also reported as "d", so the state, not the clip name, tells
			// it apart from dropping. Switching to vanishing makes the coroutine start only once.
			if ("d" == clipName && frame == 4)
			{
				Vector3 end = base.transform.position + new Vector3(0f, 0.3f, 0f);
				base.StartCoroutine(this.SmoothMovement(end, 0.25f));
				this.animationState = STATE_VANISHING;
			}
		}
		else if (STATE_HINT == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			this.GetImgOffset(out clipName, out frame);
			// Activates the hint only if it is not already showing, because frame 9 lasts several
			// Update calls.
			if ("h" == clipName && frame == 9 && !this.hint.isActiveAndEnabled)
			{
				this.hint.gameObject.SetActive(true);
				this.hint.ShowOnPet();
			}
		}
	}

	/// <summary>
	/// inverseTime is used as a speed in units per second. With 0.25, the 0.3 rise takes 1.2 s, and
	/// alpha falls by 1.25 per second. The object is deactivated once it arrives.
	/// </summary>
	protected IEnumerator SmoothMovement(Vector3 end, float inverseTime)
	{
		float sqrRemainingDistance = (base.transform.position - end).sqrMagnitude;
		while (sqrRemainingDistance > float.Epsilon)
		{
			Vector3 newPostion = Vector3.MoveTowards(base.transform.position, end, inverseTime * Time.deltaTime);
			float newAlpha = base.GetComponent<SpriteRenderer>().color.a - inverseTime * 5f * Time.deltaTime;
			base.transform.position = newPostion;
			sqrRemainingDistance = (base.transform.position - end).sqrMagnitude;
			this.SetAlpha(newAlpha);
			yield return null;
		}
		base.gameObject.SetActive(false);
		yield break;
	}

	private void SetAlpha(float alpha)
	{
		SpriteRenderer spriteRenderer = base.GetComponent<SpriteRenderer>();
		Color color = spriteRenderer.color;
		color.a = alpha;
		spriteRenderer.color = color;
	}

	/// <summary>
	/// The Animator writes the sprite after Update and before LateUpdate, so setting it here
	/// overrides the clip's frame.
	/// </summary>
	private void LateUpdate()
	{
		SpriteRenderer spriteRenderer = base.GetComponent<SpriteRenderer>();
		if (this.showSelectedState && this.isSelected && this.IsIdle() && this.animationState != STATE_SINGING)
		{
			spriteRenderer.sprite = this.selectedTexture;
		}
	}

	private void OnCollisionEnter2D(Collision2D other)
	{
		// Landing on the object named ground resets both layers to ground level and disables the
		// shadow collider.
		if ("ground" == other.gameObject.name && this.currentLayer != 0)
		{
			this.currentLayer = 0;
			this.targetLayer = 0;
			GameObject.Find("shadowCollider").GetComponent<EdgeCollider2D>().enabled = false;
		}
	}

	/// <summary>
	/// Reschedules itself every 4 to 7 seconds whatever the state, but only blinks from plain idle.
	/// </summary>
	private void Blink()
	{
		if (STATE_IDLE == this.animationState)
		{
			this.animator.SetTrigger("Blink");
			this.animationState = STATE_BLINKING;
		}
		base.Invoke("Blink", UnityEngine.Random.Range(this.minBlinkTime, this.maxBlinkTime));
	}

	/// <summary>
	/// Each list holds the per-frame horizontal image offset for one clip, indexed by the frame
	/// number from GetImgOffset. Lists shorter than the clip's frame count fall back to entry 0.
	/// </summary>
	private void InitializeFrameOffsets()
	{
		this.idleFrameOffset = new List<float>
		{
			1.14f
		};
		this.blinkFrameOffset = new List<float>
		{
			1.14f,
			1.14f,
			1.14f,
			1.14f
		};
		this.idleToWalkFrameOffset = new List<float>
		{
			1.18f
		};
		this.walkFrameOffset = new List<float>
		{
			1.2f,
			1.3f,
			1.43f,
			1.68f,
			1.76f,
			1.88f,
			2f,
			2.2f
		};
		this.walkToIdleFrameOffset = new List<float>
		{
			2.28f,
			2.37f
		};
		this.jumpFrameOffset = new List<float>
		{
			1.18f,
			1.18f,
			1.18f,
			1.33f,
			1.46f,
			1.65f,
			1.84f,
			1.84f,
			1.84f
		};
		this.jumpSDFrameOffset = new List<float>
		{
			1.18f,
			1.18f,
			1.18f,
			1.33f,
			1.53f,
			1.53f,
			1.79f,
			1.82f
		};
		this.jumpHeightOffset = new List<float>
		{
			1.2f,
			1.73f,
			1.34f
		};
		this.fallFrameOffset = new List<float>
		{
			1.7f,
			1.7f,
			1.7f,
			1.7f
		};
		this.dropFrameOffset = new List<float>
		{
			1.39f,
			1.17f,
			1.06f,
			1.06f,
			1.04f,
			1.04f,
			1.17f,
			1.35f,
			1.51f,
			1.68f,
			1.7f
		};
		this.spitFrameOffset = new List<float>
		{
			1.04f,
			1.04f,
			1.05f,
			1.06f,
			1.06f,
			1.04f,
			1.04f,
			1.17f,
			1.35f,
			1.51f,
			1.68f,
			1.7f
		};
	}

	/// <summary>
	/// Maps the Animator's current clip on layer 0 to a short name, a frame number and that frame's
	/// image offset. With no clip or an unlisted clip, it returns an empty name, frame 0 and offset
	/// 0.
	/// </summary>
	private float GetImgOffset(out string name, out int frame)
	{
		AnimatorStateInfo currentAnimatorStateInfo = this.animator.GetCurrentAnimatorStateInfo(0);
		AnimatorClipInfo[] currentAnimatorClipInfo = this.animator.GetCurrentAnimatorClipInfo(0);
		float progress = currentAnimatorStateInfo.normalizedTime;
		// Keeps only the fractional part, so looping clips restart their frame count every cycle.
		progress -= (int)progress;
		string clipName = string.Empty;
		if (currentAnimatorClipInfo.Length > 0)
		{
			clipName = currentAnimatorClipInfo[0].clip.name;
		}
		List<float> list = null;
		int frameCount = 0;
		name = string.Empty;
		frame = 0;
		float offset = 0f;
		switch (clipName)
		{
		case "PetIdle":
			name = "i";
			list = this.idleFrameOffset;
			frameCount = 1;
			break;
		case "PetBlink":
			name = "b";
			list = this.blinkFrameOffset;
			frameCount = 4;
			break;
		case "PetSing":
			name = "si";
			list = this.idleFrameOffset;
			frameCount = 1;
			break;
		case "PetIdleToWalk":
			name = "i2w";
			list = this.idleToWalkFrameOffset;
			frameCount = 1;
			break;
		case "PetWalk":
			name = "w";
			list = this.walkFrameOffset;
			frameCount = 8;
			break;
		case "PetWalkToIdle":
			name = "w2i";
			list = this.walkToIdleFrameOffset;
			frameCount = 1;
			break;
		case "PetJump":
			name = "j";
			list = this.jumpFrameOffset;
			frameCount = 8;
			break;
		case "PetJumpSD":
			name = "js";
			list = this.jumpSDFrameOffset;
			frameCount = 7;
			break;
		case "PetFall":
			name = "f";
			list = this.fallFrameOffset;
			frameCount = 4;
			break;
		case "PetDrop":
			name = "d";
			list = this.dropFrameOffset;
			frameCount = 11;
			break;
		case "PetSpit":
			name = "s";
			list = this.spitFrameOffset;
			frameCount = 12;
			break;
		case "PetDisappear":
			name = "d";
			list = this.idleFrameOffset;
			frameCount = 15;
			break;
		case "PetHint":
			name = "h";
			list = this.idleFrameOffset;
			frameCount = 17;
			break;
		}
		if (list != null)
		{
			// Example: PetWalk at progress 0.4 gives frame floor(8 × 0.4) = 3 and offset 1.68.
			// PetHint at frame 9 reads the one-entry idle list, so it falls back to 1.14.
			frame = (int)Mathf.Floor(frameCount * progress);
			if (frame < list.Count)
			{
				offset = list[frame];
			}
			else
			{
				offset = list[0];
			}
		}
		return offset;
	}

	/// <summary>
	/// Mirrors the sprite and moves the transform so the character stays in place. Example: facing
	/// right at x gives a character at x + 1.14. After the flip x becomes x + 2.28, and facing left
	/// gives x + 2.28 - 1.14. While walking, twice the current frame's offset is used instead.
	/// </summary>
	private void Flip()
	{
		float offset = this.flipOffset;
		if (STATE_MOVING == this.animationState)
		{
			string clipName = string.Empty;
			int frame;
			float imgOffset = this.GetImgOffset(out clipName, out frame);
			offset = 2f * imgOffset * ((!this.facingRight) ? -1 : 1);
		}
		this.facingRight = !this.facingRight;
		Vector3 localScale = base.transform.localScale;
		localScale.x *= -1f;
		base.transform.localScale = localScale;
		base.transform.position = new Vector3(base.transform.position.x + offset, base.transform.position.y, base.transform.position.z);
		// Every stored horizontal offset changes sign with facing, and the limits are recomputed
		// for the new side.
		this.flipOffset *= -1f;
		this.walkOffset *= -1f;
		this.offsetToBeSetAfterFinishWalking *= -1f;
		this.SetPositionLimitation();
	}

	/// <summary>
	/// In both facings the limits come out at petMinPos + 1.14 and petMaxPos + 1.14. Facing left,
	/// the -1.14 is cancelled by subtracting flipOffset, which is -2.28 by then.
	/// </summary>
	private void SetPositionLimitation()
	{
		int sign = (!this.facingRight) ? -1 : 1;
		this.minPos = this.levelManager.petMinPos + this.idleFrameOffset[0] * sign;
		this.maxPos = this.levelManager.petMaxPos + this.idleFrameOffset[0] * sign;
		if (!this.facingRight)
		{
			this.minPos -= this.flipOffset;
			this.maxPos -= this.flipOffset;
		}
	}

	private float ConvertSpritePositionToCharaPosition(float spritePos)
	{
		string clipName = string.Empty;
		int frame;
		int sign = (!this.facingRight) ? -1 : 1;
		float imgOffset = this.GetImgOffset(out clipName, out frame);
		return spritePos + imgOffset * sign;
	}

	private void TriggerIdle()
	{
		this.animator.SetBool("Walk", false);
		this.animationState = STATE_IDLE;
	}

	private void TriggerWalk()
	{
		this.animator.SetBool("Walk", true);
		this.animationState = STATE_MOVING;
	}

	private void TriggerJump()
	{
		base.GetComponent<Rigidbody2D>().gravityScale = 0f;
		base.GetComponent<SpriteRenderer>().sortingOrder = 0;
		this.animator.SetTrigger("Jump");
		this.animationState = STATE_JUMPING;
	}

	private void TriggerJumpSD()
	{
		// Turns off gravity and drops the sorting order to 0 for the jump. Fall, drop and spit
		// restore baseSortingOrder.
		base.GetComponent<Rigidbody2D>().gravityScale = 0f;
		base.GetComponent<SpriteRenderer>().sortingOrder = 0;
		this.animator.SetTrigger("JumpSD");
		this.animationState = STATE_JUMPING_SD;
	}

	private void UpdateColliderPosition()
	{
		string clipName = string.Empty;
		int frame;
		float imgOffset = this.GetImgOffset(out clipName, out frame);
		// Shifts both colliders by how far the current frame's offset is from the idle offset.
		// This overwrites any change made since the last Update.
		Vector2 offset = new Vector2(imgOffset - this.idleFrameOffset[0], 0f);
		for (int i = 0; i < this.colliderList.Count; i++)
		{
			this.colliderList[i].offset = this.walkColliderOffsets[i] + offset;
		}
	}

	private void SetColliderOffset(float offset)
	{
		for (int i = 0; i < this.colliderList.Count; i++)
		{
			// Moves the colliders against the given shift, signed by facing.
			this.colliderList[i].offset -= new Vector2(offset * ((!this.facingRight) ? -1 : 1), 0f);
		}
	}

	/// <summary>
	/// The values of animationState. IsIdle groups idle, blinking and singing.
	/// </summary>
	private const uint STATE_IDLE = 0u;

	private const uint STATE_MOVING = 1u;

	private const uint STATE_JUMPING = 2u;

	private const uint STATE_BLINKING = 3u;

	private const uint STATE_DROPPING = 4u;

	private const uint STATE_FALLING = 5u;

	private const uint STATE_SPITTING = 6u;

	private const uint STATE_SINGING = 7u;

	private const uint STATE_DISAPPEARING = 8u;

	private const uint STATE_VANISHING = 9u;

	private const uint STATE_JUMPING_SD = 10u;

	private const uint STATE_HINT = 11u;

	public LevelManager levelManager;

	public Sprite selectedTexture;

	public List<BoxCollider2D> colliderList;

	public HandController hand;

	public HintController hint;

	private Animator animator;

	private bool facingRight = true;

	/// <summary>
	/// Target position, in character space, that Update walks toward.
	/// </summary>
	private float playerEndPos;

	private Vector2 newEndPos;

	/// <summary>
	/// Set only while a move request arrives during walk-to-idle. EnterIdle consumes it.
	/// </summary>
	private bool hasNewTarget;

	private float playerEndHeight;

	private float flipOffset;

	private float walkOffset;

	private float walkToIdleOffset;

	/// <summary>
	/// Pending horizontal correction from the last stop, fall, drop or spit. It is negated on every
	/// flip.
	/// </summary>
	private float offsetToBeSetAfterFinishWalking;

	private float minPos;

	private float maxPos;

	private float jumpOffset;

	private float jumpSDOffset;

	private float jumpOffsetToDecrease;

	private float jumpSDOffsetToDecrease;

	private float initiatePositionOffset = 4f;

	private float minBlinkTime = 4f;

	private float maxBlinkTime = 7f;

	/// <summary>
	/// 0 is ground level. targetLayer differs from currentLayer while a jump is pending.
	/// </summary>
	private int currentLayer;

	private int targetLayer;

	/// <summary>
	/// Frame of the jump last applied, or -1 when none has been applied. It is compared with the
	/// int frame from GetImgOffset.
	/// </summary>
	private float lastJumpFrame = -1f;

	private bool moveToRightDisabled;

	private bool moveToLeftDisabled;

	private List<Vector2> walkColliderOffsets;

	private float baseHeight;

	private int baseSortingOrder = 3;

	private int note = -1;

	private bool isSelectable = true;

	private bool isSelected;

	private bool showSelectedState;

	private int petIndex;

	private Vector2 offsetFromJumpToIdle = new Vector2(0.68f, 1.358f);

	private Vector2 offsetFromJumpSDToIdle = new Vector2(0.68f, 1.358f);

	private Vector2 offsetFromDropToIdle = new Vector2(0.56f, 0.23f);

	private Vector2 offsetFromIdleToDrop = new Vector2(-0.57f, -1.8f);

	private Vector2 offsetFromFallToIdle = new Vector2(0.561f, 0.236f);

	private Vector2 offsetFromIdleToFall = new Vector2(-0.374f, -1.794f);

	private List<float> idleFrameOffset;

	private List<float> blinkFrameOffset;

	private List<float> idleToWalkFrameOffset;

	private List<float> walkFrameOffset;

	private List<float> walkToIdleFrameOffset;

	private List<float> jumpFrameOffset;

	private List<float> jumpSDFrameOffset;

	private List<float> jumpHeightOffset;

	private List<float> fallFrameOffset;

	private List<float> dropFrameOffset;

	private List<float> spitFrameOffset;

	/// <summary>
	/// Holds one of the STATE_ constants. It is changed both by the trigger methods and directly by
	/// the Start* and Stop methods.
	/// </summary>
	private uint animationState;
}
