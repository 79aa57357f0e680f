/*
 * Marks the level-6 chair occupied or free when it is occupied or released; clicking adds nothing
 * to the base behavior.
 */
using UnityEngine;

public class PetClickHandlerChair : PetClickHandler
{
    public override void Ocuupy()
    {
        LevelManagerLevel6 level6 = GameManager.instance.levelManager as LevelManagerLevel6;
        level6.IsChairOccupied = true;
    }

    public override void Release()
    {
        LevelManagerLevel6 level6 = GameManager.instance.levelManager as LevelManagerLevel6;
        level6.IsChairOccupied = false;
    }

    public override void HandleClick()
    {
        base.HandleClick();
    }
}
