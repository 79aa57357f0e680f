/*
 * Shows the sprite at the given index. An index equal to the sprite count, one past the last,
 * marks ObjectState satisfied and is then clamped, so the last sprite stays shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorMoonBehavior : MonoBehaviour
{
    public List<Sprite> spriteList;

    public void SetIndex(int index)
    {
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        ObjectState state = GetComponent<ObjectState>();
        if (index == spriteList.Count && state)
        {
            state.Satisfied = true;
        }
        index = Mathf.Min(index, spriteList.Count - 1);
        index = Mathf.Max(index, 0);
        if (rd)
        {
            rd.sprite = spriteList[index];
        }
    }
}
