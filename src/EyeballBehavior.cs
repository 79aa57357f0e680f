/*
 * Drives an eyeball that is pushed by physics forces toward whichever character is moving and
 * slides back home after a quiet spell. Each frame it picks one mode. It keeps following the
 * player or pet while they move, or starts following whichever one began moving, player first.
 * With both idle, it counts up to idleTime and then eases back to its starting local position.
 * Blinks are rescheduled at random intervals of 5 to 7 seconds.
 */
using UnityEngine;

public class EyeballBehavior : MonoBehaviour
{
    const float minBlinkTime = 5f;
    const float maxBlinkTime = 7f;
    const float idleTime = 3f;

    public PlayerController player;
    public PetController pet;
    public Animator animator;
    public Rigidbody2D rb;
    public Transform tf;

    private Vector3 basePosition;
    private float baseHeight;
    private bool watchingPlayer;
    private bool watchingPet;
    private bool reseting;
    private float timeCount;

    private void Awake()
    {
        basePosition = tf.localPosition;
        // baseHeight is world y, while basePosition is local; the player chase uses the former and
        // the reset uses the latter.
        baseHeight = tf.position.y;
        watchingPlayer = false;
        watchingPet = false;
        reseting = false;
        timeCount = 0f;
        Invoke("Blink", Random.Range(minBlinkTime, maxBlinkTime));
    }

    private void Update()
    {
        if (player.IsIdle())
        {
            watchingPlayer = false;
        }

        if (pet.IsIdle())
        {
            watchingPet = false;
        }

        // A watch flag set in one frame only produces force from the next frame on. Setting it
        // also cancels a pending reset and clears the idle timer.
        if (watchingPlayer)
        {
            UpdatePositionByPlayer();
        }
        else if (watchingPet)
        {
            UpdatePositionByPet();
        }
        else if (!player.IsIdle())
        {
            watchingPlayer = true;
            reseting = false;
            timeCount = 0;
        }
        else if (!pet.IsIdle())
        {
            watchingPet = true;
            reseting = false;
            timeCount = 0;
        }
        else if (!reseting)
        {
            timeCount += Time.deltaTime;
            if (timeCount >= idleTime)
            {
                reseting = true;
            }
        }
        else
        {
            ResetPosition();
        }
    }

    private void Blink()
    {
        animator.SetTrigger("Blink");
        Invoke("Blink", Random.Range(minBlinkTime, maxBlinkTime));
    }

    private void ResetPosition()
    {
        // Moves at 0.2 units per second, so undoing a 1-unit offset takes about 5 seconds.
        tf.localPosition = Vector3.MoveTowards(tf.localPosition, basePosition, 0.2f * Time.deltaTime);
    }

    private void UpdatePositionByPet()
    {
        // The pet target sits 2 units above the pet's height, while the player target keeps the
        // eyeball's starting world height. Normalizing gives a unit force each frame whatever the
        // distance.
        Vector2 pos = new Vector2(pet.charaPosition, pet.charaHeight + 2f);
        Vector2 cur = (Vector2)tf.position;
        Vector2 force = (pos - cur).normalized;
        rb.AddForce(force);
    }

    private void UpdatePositionByPlayer()
    {
        Vector2 pos = new Vector2(player.charaPosition, baseHeight);
        Vector2 cur = (Vector2)tf.position;
        Vector2 force = (pos - cur).normalized;
        rb.AddForce(force);
    }
}
