/*
 * Bobs an object up and down by chaining coroutines. Each SmoothMovement runs to its end point and
 * calls OnMoveFinished, which flips direction and starts the next move. Subclasses can defer the
 * start by clearing floatFromBeginning before base Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FloatBehavior : MonoBehaviour
{
    public float range;
    public float moveTime;

    protected Vector3 basePosition;
    protected bool isMovingUp;
    protected float inverseMoveTime;
    protected bool floatFromBeginning = true;

    protected virtual void Awake()
    {
        isMovingUp = true;
        // Speed is 1/moveTime units per second, not range/moveTime: moveTime 2 gives 0.5 units per
        // second.
        inverseMoveTime = 1f / moveTime;
        if (floatFromBeginning)
        {
            // The base is one range above the start, so the first upward move ends 2×range higher
            // and the bottom of the swing is the start point.
            basePosition = transform.position + new Vector3(0f, range, 0f);
            FloatMove(isMovingUp);
        }
    }

    protected void FloatMove(bool moveUp)
    {
        Vector3 end = basePosition + new Vector3(0f, range * (moveUp ? 1f : -1f), 0f);
        StartCoroutine(SmoothMovement(end, inverseMoveTime));
    }

    protected IEnumerator SmoothMovement(Vector3 end, float inverseTime)
    {
        float sqrRemainingDistance = (transform.position - end).sqrMagnitude;
        while(sqrRemainingDistance > float.Epsilon)
        {
            Vector3 newPostion = Vector3.MoveTowards(transform.position, end, inverseTime * Time.deltaTime);
            transform.position = newPostion;
            sqrRemainingDistance = (transform.position - end).sqrMagnitude;
            yield return null;
        }

        OnMoveFinished();
    }

    protected virtual void OnMoveFinished()
    {
        isMovingUp = !isMovingUp;
        FloatMove(isMovingUp);
    }
}
