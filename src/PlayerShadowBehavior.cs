/*
 * Draws the player's shadow in LateUpdate. It mirrors the shadow when the controller's facing
 * changes and places it at the character's position plus offset. It then picks a sprite from the
 * controller's current image name and texIndex: w, i2w, w2i and ss each select their own list, and
 * any other name shows iSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerShadowBehavior : MonoBehaviour
{
    /**
     * Public fields
     */
    public GameObject player;
    public Material material;
    public Sprite iSprite;
    public List<Sprite> ssSprites;
    public List<Sprite> i2wSprites;
    public List<Sprite> wSprites;
    public List<Sprite> w2iSprites;
    public Vector3 offset = new Vector3(-0.07f, 1.6f, 0f);

    /**
     * Private fields
     */
    const int stageWidth = 2048;
    const int stageHeight = 1536;
    private PlayerController controller;
    private SpriteRenderer sprRenderer;
    private bool isAnimatorEnabled;
    private bool facingRight;

    /**
     * Unity Methods
     */
    void Start()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
        facingRight = true;
        controller = player.GetComponent<PlayerController>();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so values changed during Update this frame are already
    /// in place.
    /// </summary>
    void LateUpdate()
    {
        if (facingRight != controller.IsFacingRight())
        {
            Flip();
        }
        SetPosition();
        SetTexture();
    }

    void SetPosition()
    {
        transform.position = new Vector3(controller.charaPosition, controller.charaHeight, 0f) + offset;
        if (!facingRight)
        {
            // Subtracting -0.08 moves the shadow 0.08 units right while facing left.
            transform.position -= new Vector3(-0.08f, 0f, 0f);
        }
    }

    void SetAnimator()
    {
        Animator animator = GetComponent<Animator>();
        // Switches the animator off while the player moves and back on when stopped, acting only
        // when the state changes.
        if (isAnimatorEnabled && controller.IsMoving())
        {
            animator.enabled = false;
            isAnimatorEnabled = false;
        }
        else if (!isAnimatorEnabled && !controller.IsMoving())
        {
            animator.enabled = true;
            isAnimatorEnabled = true;
        }
    }

    void SetTexture()
    {
        Sprite spr = null;
        string name = string.Empty;
        int texIndex = 0;
        int imgIndex = 0;

        controller.GetImgOffset(out name, out texIndex, out imgIndex);
        if ("w" == name)
        {
            // texIndex must lie within the chosen list.
            spr = wSprites[texIndex];
        }
        else if ("i2w" == name)
        {
            spr = i2wSprites[texIndex];
        }
        else if ("w2i" == name && imgIndex == 7)
        {
            spr = w2iSprites[texIndex];
        }
        else if ("ss" == name)
        {
            spr = ssSprites[texIndex];
        }
        else
        {
            spr = iSprite;
        }

        sprRenderer.sprite = spr;
    }

    void Flip()
    {
        facingRight = !facingRight;
        Vector3 scale = transform.localScale;
        scale.x *= -1;
        transform.localScale = scale;
    }
}
