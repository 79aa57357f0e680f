/*
 * Moves an enemy sprite from its spawn point toward an end point offset from that spawn point. It
 * fades the sprite out near the end and destroys it on arrival. SetEndPosOffset must run before
 * OnEnterFly, because OnEnterFly starts the movement toward the stored endPos. On arrival the bird
 * also closes the drawer that spawned it, if one is set. Touching an object tagged Pet reports a
 * hit to the level 4 manager.
 */
using UnityEngine;
using System.Collections;

public class BirdBehavior : MonoBehaviour
{
    [HideInInspector]
    public ClickHandlerDrawer drawer;

    /// <summary>
    /// Used only as 1/moveTime, the distance covered per second; a moveTime of 0.5 gives 2 units
    /// per second.
    /// </summary>
    public float moveTime;

    /// <summary>
    /// Compared against the squared remaining distance, so a value of 4 starts the fade 2 units
    /// from the end.
    /// </summary>
    public float disappearDistance;
    public float disappearSpeed;

    private SpriteRenderer spriteRenderer;
    private float inverseMoveTime;
    private Vector3 endPos;

    public void OnEnterFly()
    {
        StartCoroutine(SmoothMovement(endPos));

        // StartCoroutine has already run the first movement step before this line, so the 0.4 drop
        // comes after that step; endPos is not lowered, so later steps head back toward the
        // original target height.
        transform.position -= new Vector3(0, 0.4f, 0);
    }

    public void SetEndPosOffset(Vector2 offset)
    {
        // The target is fixed from the position at call time; moving the bird afterwards does not
        // move endPos.
        endPos = transform.position + new Vector3(offset.x, offset.y, 0);

        // Negates the x scale to mirror the sprite when the bird will travel to the right.
        if (offset.x > 0)
        {
            Vector3 scale = transform.localScale;
            scale.x *= -1;
            transform.localScale = scale;
        }
    }

    public void DestroyEnemy()
    {
        Destroy(gameObject);
    }

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        inverseMoveTime = 1.0f / moveTime;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if ("Pet" == other.gameObject.tag)
        {
            (GameManager.instance.levelManager as LevelManagerLevel4).OnEnemyHit();
        }
    }

    private System.Collections.IEnumerator SmoothMovement(Vector3 end)
    {
        float sqrRemainingDistance = (transform.position - end).sqrMagnitude;

        while (sqrRemainingDistance > float.Epsilon)
        {
            // MoveTowards never passes the target, so the last step lands exactly on end and ends
            // the loop.
            Vector3 newPostion = Vector3.MoveTowards(transform.position, end, inverseMoveTime * Time.deltaTime);

            transform.position = newPostion;

            sqrRemainingDistance = (transform.position - end).sqrMagnitude;

            // The fade rate is per second: with disappearSpeed 2, a fully opaque bird loses all
            // alpha in half a second.
            if (sqrRemainingDistance <= disappearDistance)
            {
                UpdateAlpha();
            }

            yield return null;
        }

        // Destroy takes effect at the end of the frame, so the drawer is still closed after this
        // call.
        Destroy(gameObject);

        if (drawer)
        {
            drawer.Close();
        }
    }

    private void UpdateAlpha()
    {
        float newAlpha = spriteRenderer.color.a - disappearSpeed * Time.deltaTime;

        SetAlpha(newAlpha);
    }

    private void SetAlpha(float alpha)
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
}
