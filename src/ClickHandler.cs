/*
 * Base class for clickable scene objects; most fields are settings that other code reads.
 * HandleClick is the shared click response that subclasses reach through base.HandleClick. A click
 * forwards to twin, plays the AudioSource when playSFX is set, and turns the player toward this
 * object when attractPlayer is set. Start registers the handler with GameManager and OnDestroy
 * unregisters it, so overrides of Start must call base.Start.
 */
using UnityEngine;

public abstract class ClickHandler : MonoBehaviour
{
    public bool needPlayerBeClose;
    public float targetPosOffset;
    public bool doubleDirection;
    public float activeRange;
    public bool breakLimitation;
    public bool responseImmediately;
    public bool isFixed;
    public float leftFixedPos;
    public float rightFixedPos;
    public GameObject popup;
    public ClickHandler twin;
    public bool lockOnFirstClick;
    public bool playSFX;
    public bool attractPlayer;

    /// <summary>
    /// Optional: SetActive and SetSatisfied do nothing when the object has no ObjectState.
    /// </summary>
    private ObjectState state;

    private bool isClicked;

    [HideInInspector]
    public bool isResponsable = true;

    public string interactiveAnim = string.Empty;

    public bool IsClicked
    {
        get { return isClicked; }
        set { isClicked = value; }
    }

    public virtual void HandleClick()
    {
        // The twin runs its own full HandleClick before this object's sound and player turn.
        if (null != twin)
        {
            twin.HandleClick();
        }

        if (playSFX)
        {
            AudioSource source = GetComponent<AudioSource>();
            if (source)
            {
                source.Play();
            }
        }

        if (attractPlayer)
        {
            PlayerController player = GameManager.instance.player;

            // Positive when this object is to the right of the player.
            float playerDistance = transform.position.x - player.charaPosition;

            bool playerFaceRight = player.IsFacingRight();

            // Within 1 unit the player is not turned; at -3 while facing right, the player flips
            // to face left and then looks sideways.
            if (Mathf.Abs(playerDistance) >= 1.0f)
            {
                if (playerFaceRight && playerDistance < 0 || !playerFaceRight && playerDistance > 0)
                {
                    player.Flip();
                }

                player.StartLookingSide(true);
            }
        }
    }

    protected virtual void Start()
    {
        state = gameObject.GetComponent<ObjectState>();

        GameManager.instance.AddClickBehavior(this);
    }

    protected virtual void Update()
    {
        PlayerController player = GameManager.instance.player;

        // Once the player is seen not idle, the flag is cleared for good; nothing here sets it
        // back.
        if (responseImmediately && player && !player.IsIdle())
        {
            responseImmediately = false;
        }
    }

    protected void OnDestroy()
    {
        GameManager.instance.RemoveClickBehavior(this);
    }

    protected void SetActive(bool isActive)
    {
        if (state)
        {
            state.Active = isActive;
        }
    }

    protected void SetSatisfied(bool isSatisfied)
    {
        if (state)
        {
            state.Satisfied = isSatisfied;
        }
    }
}
