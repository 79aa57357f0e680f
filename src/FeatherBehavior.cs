/*
 * Makes a feather rise appearDistance on Awake and then turn into a floater. When the rise ends,
 * its base is set range above where it stopped, the inherited up-and-down cycle begins, and its
 * rotation eases to zero. isFloating tells OnMoveFinished which phase just ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeatherBehavior : FloatBehavior
{
    public float appearDistance;
    public float appearTime;
    public float rotateTime;

    private bool isFloating;
    private float inverseAppearTime;
    private float inverseRotateTime;

    protected override void Awake()
    {
        // This is cleared before base.Awake so the base does not start floating; Appear's move
        // takes its place.
        floatFromBeginning = false;
        isFloating = false;
        // Speeds are 1/time units per second, not distance/time: appearTime 0.5 gives 2 units per
        // second, so a 1-unit rise takes 0.5 s.
        inverseAppearTime = 1f / appearTime;
        inverseRotateTime = 1f / rotateTime;
        base.Awake();
        Appear();
    }

    private void Appear()
    {
        Vector3 end = transform.position + new Vector3(0f, appearDistance, 0f);
        StartCoroutine(SmoothMovement(end, inverseAppearTime));
    }

    protected override void OnMoveFinished()
    {
        if (isFloating)
        {
            isMovingUp = !isMovingUp;
            FloatMove(isMovingUp);
        }
        else
        {
            basePosition = transform.position + new Vector3(0f, range, 0f);
                FloatMove(isMovingUp);
                StartCoroutine(SmoothRotation(Vector3.zero, inverseRotateTime));
                isFloating = true;
        }
    }

    IEnumerator SmoothRotation(Vector3 end, float inverseTime)
    {
        // MoveTowards treats the Euler angles as plain vector components, stepping inverseTime
        // degrees per second toward end until the squared gap is within float.Epsilon.
        float sqrRemainingAngle = (transform.eulerAngles - end).sqrMagnitude;
        while (sqrRemainingAngle > float.Epsilon)
        {
            Vector3 newAngle = Vector3.MoveTowards(transform.eulerAngles, end, inverseTime * Time.deltaTime);
            transform.eulerAngles = newAngle;
            sqrRemainingAngle = (transform.eulerAngles - end).sqrMagnitude;
            yield return null;
        }
    }
}
