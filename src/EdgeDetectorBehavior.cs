/*
 * Tracks whether any object sharing obj's tag touches this one, through both trigger and collision
 * callbacks.
 */
using UnityEngine;

public class EdgeDetectorBehavior : MonoBehaviour
{
    public GameObject obj;

    /// <summary>
    /// This is a plain flag rather than a count, so any matching exit clears it, even while another
    /// matching object still touches.
    /// </summary>
    private bool isTouched;

    public bool IsTouched()
    {
        return isTouched;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (obj.tag == other.gameObject.tag)
        {
            isTouched = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (obj.tag == other.gameObject.tag)
        {
            isTouched = false;
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (obj.tag == other.gameObject.tag)
        {
            isTouched = true;
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        if (obj.tag == other.gameObject.tag)
        {
            isTouched = false;
        }
    }
}
