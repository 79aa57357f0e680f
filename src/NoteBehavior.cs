/*
 * A note that can spin, rise and fall. Spin enables the animator and triggers its Spin state.
 * OnSpinFinished advances to the next sprite cyclically and tells the level-6 manager to stop
 * spinning. Rise and Fall tween the note's local y to one of two fixed heights over 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NoteBehavior : MonoBehaviour
{
    /**
     * Public fields
     */
    public List<Sprite> noteList;

    /**
     * Private fields
     */
    private Animator animator;
    private SpriteRenderer rd;
    private int currentNote;
    private const float UpperPos = 0.08f;
    private const float LowerPos = -1.41f;
    private const float MoveTime = 0.5f;

    /**
     * Public Methods
     */
    public int NoteIndex { get { return currentNote; } }

    public void Spin()
    {
        animator.enabled = true;
        animator.SetTrigger("Spin");
    }

    public void OnSpinFinished()
    {
        // Wraps around: with 4 sprites, index 3 becomes 0.
        currentNote = (currentNote + 1) % noteList.Count;
        rd.sprite = noteList[currentNote];

        LevelManagerLevel6 level6 = GameManager.instance.levelManager as LevelManagerLevel6;
        level6.StopSpin();
    }

    public void Rise()
    {
        Hashtable ht = new Hashtable();
        Vector3 pos = transform.localPosition;
        ht.Add("time", MoveTime);
        // Only y changes; x and z come from the current local position, and islocal makes the
        // target relative to the parent.
        ht.Add("position", new Vector3(pos.x, UpperPos, pos.z));
        ht.Add("islocal", true);
        ht.Add("easetype", "easeOutQuad");
        iTween.MoveTo(gameObject, ht);
    }

    public void Fall()
    {
        Hashtable ht = new Hashtable();
        Vector3 pos = transform.localPosition;
        ht.Add("time", MoveTime);
        ht.Add("position", new Vector3(pos.x, LowerPos, pos.z));
        ht.Add("islocal", true);
        ht.Add("easetype", "easeOutQuad");
        iTween.MoveTo(gameObject, ht);
    }

    /**
     * Unity Methods
     */
    void Awake()
    {
        animator = GetComponent<Animator>();
        rd = GetComponent<SpriteRenderer>();
        // The renderer keeps whatever sprite it starts with until the first OnSpinFinished sets
        // one from the list.
        currentNote = 0;
    }
}
