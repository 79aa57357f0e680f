/*
 * Shifts this object by speed times how far the camera has moved since Awake, giving a parallax
 * layer.
 */
using UnityEngine;

public class MoveWithCamera : MonoBehaviour
{
    public float speed;

    private Vector3 basePos;
    private Transform cameraTf;
    private Vector3 cameraBasePos;

    private void Awake()
    {
        basePos = transform.position;

        cameraTf = GameObject.FindWithTag("MainCamera").transform;

        cameraBasePos = cameraTf.position;
    }

    private void Update()
    {

        // With speed 0.5 and the camera moved 4 units right, this moves 2 right; speed 1 keeps it
        // fixed on screen.
        transform.position = basePos - (cameraBasePos - cameraTf.position) * speed;
    }
}
