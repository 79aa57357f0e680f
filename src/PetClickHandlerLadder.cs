/*
 * On click, hides this object, shows target if one is assigned, then runs base handling.
 */
using UnityEngine;

public class PetClickHandlerLadder : PetClickHandler
{
    public GameObject target;

    public override void HandleClick()
    {
        gameObject.SetActive(false);
        if (target)
        {
            target.SetActive(true);
        }

        base.HandleClick();
    }
}
