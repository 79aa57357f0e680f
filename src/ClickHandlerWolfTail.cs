/*
 * Each click steps a crow between three heights, tweens it there over 1.5 s and kicks this object
 * upward. The count bounces 0, 1, 2, 1, 0. When the move ends, the lantern and crow-diamond
 * colliders are enabled only at index 2. This object's ObjectState becomes satisfied and active
 * only at index 1 while the lantern is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClickHandlerWolfTail : ClickHandler
{
    public GameObject crow;
    public CircleCollider2D lantern;
    public CircleCollider2D crowDiamond;
    public float force = 500;

    private int count;
    private List<float> positions = new List<float> { 7.09f, 3.84f, 0f };
    private bool isGoingDown = true;
    private CircleCollider2D col;

    public override void HandleClick()
    {
        // Trace from 0 going down: clicks give 1, then 2 (flip to up), then 1, then 0 (flip to
        // down). Short-circuiting means count only changes in the clause that matches the current
        // direction.
        if (isGoingDown && ++count >= 2 || !isGoingDown && --count <= 0)
        {
            isGoingDown = !isGoingDown;
        }

        // The collider stays off until OnMoveFinished turns it back on after the 1.5 s tween.
        col.enabled = false;
        MoveToTargetPosition(positions[count]);
        gameObject.GetComponent<Rigidbody2D>().AddForce(Vector2.up * force);

        Invoke("OnMoveFinished", 1.5f);

        base.HandleClick();
    }

    override protected void Start()
    {
        col = GetComponent<CircleCollider2D>();
        base.Start();
    }

    void MoveToTargetPosition(float targetPos)
    {
        // Any running tween on the crow is stopped first, so a new MoveTo starts from where the
        // crow is now.
        iTween.Stop(crow.gameObject);
        Hashtable ht = new Hashtable();
        ht.Add("time", 1.5f);
        ht.Add("y", targetPos);
        ht.Add("easetype", "easeOutCubic");
        iTween.MoveTo(crow.gameObject, ht);
    }

    public void OnMoveFinished()
    {
        bool active = (2 == count);
        crowDiamond.enabled = active;
        lantern.enabled = active;

        ObjectState state = GetComponent<ObjectState>();
        if (state)
        {
            bool active2 = (1 == count);
            bool lanternActive = lantern.GetComponent<ObjectState>().Active;
            bool isSatisfied = active2 && lanternActive;
            state.Satisfied = isSatisfied;
            state.Active = isSatisfied;
        }

        col.enabled = true;
    }
}
