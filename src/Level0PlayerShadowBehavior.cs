/*
 * Keeps a shadow sprite in step with the player on level 0. Each frame it copies the player's
 * sprite at a fixed offset, mirrors itself when the player turns, and sets the material's shadow
 * mode. Once the playerLeave object is active, it copies that sprite at a second offset instead.
 * It then fades out over 0.3 s and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class Level0PlayerShadowBehavior : MonoBehaviour
{
    /**
     * Public Fields
     */
    public SpriteRenderer playerRd;
    public PlayerController player;
    public SpriteRenderer lightOnGround;
    public SpriteRenderer playerLeave;

    /**
     * Private Fields
     */
    private SpriteRenderer rd;
    private bool isLeaving;
    private Vector3 offset = new Vector3(-32.557f, -6.373f, 0f);
    private Vector3 offset2 = new Vector3(-32.61f, -3.61f, 0f);
    private bool facingRight = true;

    /**
     * Public Properties
     */
    public bool IsLeaving { set { isLeaving = value; } }

    /**
     * Unity Methods
     */
    void Start()
    {
        rd = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // The IsLeaving setter can also raise the flag; set that way, FadeOut is skipped, because
        // this check only fires while the flag is false.
        if (!isLeaving && playerLeave.gameObject.activeSelf)
        {
            isLeaving = true;
            FadeOut();
        }
        // Once leaving, the shadow follows the leave sprite and position until its own
        // destruction.
        if (isLeaving && playerLeave.gameObject)
        {
            rd.sprite = playerLeave.sprite;
            transform.localPosition = playerLeave.transform.localPosition + offset2;
        }
        else
        {
            rd.sprite = playerRd.sprite;

            // Flip runs only when the stored facing differs from the player's, so the mirror does
            // not toggle every frame.
            bool nowFacingRight = player.IsFacingRight();
            if ((facingRight && !nowFacingRight) || (!facingRight && nowFacingRight))
            {
                Flip();
            }

            rd.material.SetFloat("_ShadowMode", 1f);
            transform.localPosition = playerRd.transform.localPosition + offset;
        }
    }

    void Flip()
    {
        float offsetX = player.playerFlipOffset;

        Vector3 scale = transform.localScale;
        // Negating the x scale mirrors the sprite without changing its size.
        scale.x *= -1f;
        transform.localScale = scale;

        transform.position = new Vector3(transform.position.x + offsetX, transform.position.y, transform.position.z);

        facingRight = !facingRight;
    }

    /**
     * Private Methods
     */
    private void FadeOut()
    {
        Hashtable ht = new Hashtable();
        ht.Add("time", 0.3f);
        ht.Add("alpha", 0);
        // iTween calls DestroySelf by name on this object once alpha reaches 0.
        ht.Add("oncomplete", "DestroySelf");
        ht.Add("easetype", "linear");
        iTween.FadeTo(gameObject, ht);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
