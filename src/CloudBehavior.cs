/*
 * Tweens the cloud linearly to y target over time seconds after delay. iTween then calls
 * OnComplete by name, which deactivates the cloud.
 */
using System.Collections;
using UnityEngine;

public class CloudBehavior : MonoBehaviour
{
    public float time;
    public float target;
    public float delay;

    void Start()
    {
        Hashtable ht = new Hashtable();
        ht.Add("time", time);
        ht.Add("delay", delay);
        ht.Add("y", target);
        ht.Add("easetype", "linear");
        ht.Add("oncomplete", "OnComplete");
        iTween.MoveTo(gameObject, ht);
    }

    void OnComplete()
    {
        gameObject.SetActive(false);
    }
}
