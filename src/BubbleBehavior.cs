/*
 * Makes a sprite rise repeatedly by range units from its position at Awake, fading in near the
 * bottom and out near the top. After each rise it snaps back, invisible. Awake schedules the first
 * rise after startInterval seconds. Each Move starts a rise and schedules the next one after
 * timeInterval, whether or not the previous rise has finished.
 */
using UnityEngine;
using System.Collections;

public class BubbleBehavior : MonoBehaviour
{
    public float range;
    public float moveTime;

    public float vanishRange;
    public float vanishSpeed;

    public float startInterval;
    public float timeInterval;

    private Vector3 basePosition;
    private Vector3 end;
    private SpriteRenderer spriteRenderer;
    private float inverseMoveTime;

    private void Awake()
    {
        basePosition = transform.position;
        // The top point is fixed once here; with range 3 from y=1, every rise ends at y=4.
        end = basePosition + new Vector3(0, range, 0);
        spriteRenderer = GetComponent<SpriteRenderer>();

        inverseMoveTime = 1.0f / moveTime;

        // Starts invisible so the fade-in begins from alpha 0.
        SetAlpha(0);

        Invoke("Move", startInterval);
    }

    private void Move()
    {
        StartCoroutine(SmoothMovement());

        Invoke("Move", timeInterval);
    }

    private System.Collections.IEnumerator SmoothMovement()
    {
        float sqrRemainingDistance = (transform.position - end).sqrMagnitude;

        while (sqrRemainingDistance > float.Epsilon)
        {
            Vector3 newPostion = Vector3.MoveTowards(transform.position, end, inverseMoveTime * Time.deltaTime);

            transform.position = newPostion;

            sqrRemainingDistance = (transform.position - end).sqrMagnitude;

            // to compute alpha
            UpdateAlpha();

            yield return null;
        }

        // Snapping back to the base with alpha 0 lets the next Move start from the same state.
        transform.position = basePosition;

        SetAlpha(0);
    }

    private void UpdateAlpha()
    {
        float currentY = transform.position.y;

        // rising
        if (currentY - basePosition.y < vanishRange)
        {
            float newAlpha = spriteRenderer.color.a + vanishSpeed * Time.deltaTime;

            SetAlpha(newAlpha);
        }
        // vanishing
        else if (end.y - currentY < vanishRange)
        {
            float newAlpha = spriteRenderer.color.a - vanishSpeed * Time.deltaTime;

            SetAlpha(newAlpha);
        }
    }

    private void SetAlpha(float alpha)
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
}
