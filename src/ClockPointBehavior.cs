/*
 * Sets a hand's z rotation clockwise at one full turn per timeRatio. Time 3 with ratio 12 gives
 * 270 plus baseAngle.
 */
using UnityEngine;

public class ClockPointBehavior : MonoBehaviour
{
    public float baseAngle;
    public float timeRatio;

    public void SetTime(float time)
    {
        float angle = 360 - time / timeRatio * 360;
        Vector3 euler = transform.eulerAngles;
        euler.z = angle + baseAngle;
        transform.eulerAngles = euler;
    }
}
