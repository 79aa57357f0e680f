/*
 * Runs a repeating-room puzzle in which four paintings each mark a side. The player must leave
 * through the side of the painting whose index the door moon shows, four times in a row. Awake
 * picks one of 16 fixed orders of painting names, collects paintings and candles in that order,
 * and builds moonOrders as a rotation of 0 to 3. PlayerLeaveLevel checks each exit: a correct exit
 * lights a candle and re-enters the same room, a wrong one reloads the level, and after all four
 * the player moves on.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManagerLevel3 : LevelManager
{
    const int TotalSteps = 4;
    private int step = 0;
    private int currentMoon = 0;
    private bool longWayDone;

    /// <summary>
    /// Painting indices in the order they must be matched, built as a rotation; for example, a
    /// start of 2 gives 2, 3, 0, 1.
    /// </summary>
    private List<int> moonOrders = new List<int>();
    private List<SatisfiedHandlerPainting> paintings = new List<SatisfiedHandlerPainting>();
    private List<GameObject> candles = new List<GameObject>();

    private string nextLevel = string.Empty;
    private string scene = string.Empty;

    /// <summary>
    /// Sixteen permutations of the names 1 to 4; the chosen one decides which named painting and
    /// candle sit at each index.
    /// </summary>
    private List<List<int>> allOrders = new List<List<int>>(new List<int>[] { 
        new List<int>(new int[]{1,2,4,3}),
        new List<int>(new int[]{1,3,2,4}),
        new List<int>(new int[]{1,3,4,2}),
        new List<int>(new int[]{1,4,2,3}),
        new List<int>(new int[]{2,1,3,4}),
        new List<int>(new int[]{2,3,1,4}),
        new List<int>(new int[]{2,4,1,3}),
        new List<int>(new int[]{2,4,3,1}),
        new List<int>(new int[]{3,1,2,4}),
        new List<int>(new int[]{3,1,4,2}),
        new List<int>(new int[]{3,2,4,1}),
        new List<int>(new int[]{3,4,2,1}),
        new List<int>(new int[]{4,1,3,2}),
        new List<int>(new int[]{4,2,1,3}),
        new List<int>(new int[]{4,2,3,1}),
        new List<int>(new int[]{4,3,1,2})});



    public override string GetNextLevel(out string loadingScene)
    {
        // These fields hold the destination chosen in PlayerLeaveLevel before it calls the base
        // method.
        loadingScene = scene;
        return nextLevel;
    }

    public override void PlayerLeaveLevel(bool isRight)
    {
        if (step < TotalSteps)
        {
            // The exit side must match the painting for the current step. A match keeps the player
            // in this level and returns before the base call.
            if (isRight == paintings[moonOrders[step]].isRight)
            {
                //Success
                GameManager.instance.player.EnterLevel(isRight);
                SetCandleActive(moonOrders[step]);
                if (++step < TotalSteps)
                {

                    SetDoorMoon(moonOrders[step]);
                }
                else
                {
                    // After the last step the door gets TotalSteps (4), one past the painting
                    // indices.
                    SetDoorMoon(TotalSteps);
                }
                return;
            }
            else
            {
                // A wrong side restarts this level with no loading scene; leaving after all steps
                // goes to Level5 through LoadingUpstairs.
                nextLevel = "Level3";
                scene = string.Empty;
            }

        }
        else
        {
            nextLevel = "Level5";
            scene = "LoadingUpstairs";
        }

        base.PlayerLeaveLevel(isRight);
    }

    void Awake()
    {
        List<int> Order = allOrders[Random.Range(0, allOrders.Count)];
        string index;
        GameObject obj;
        GameObject candle;
        SatisfiedHandlerPainting handler;
        // paintings[i] and candles[i] both come from the name Order[i]. A name that is not found
        // is skipped, which shortens that list.
        for (int i = 0; i < 4; ++i)
        {
            index = Order[i].ToString();
            obj = GameObject.Find("painting" + index);
            candle = GameObject.Find("Candle" + index);
            if (obj)
            {
                handler = obj.GetComponent<SatisfiedHandlerPainting>();
                if (handler)
                {
                    handler.SetIndex(i);
                    paintings.Add(handler);
                }
            }

            if (candle)
            {
                candles.Add(candle);
            }
        }

        moonOrders = GetRandomMoonOrder();
    }

    #region start

    protected override void Start()
    {
        SetDoorMoon(moonOrders[step]);
        player.EnterLevel(GameManager.instance.IsStartFromLeft());
        petLeaved = true;
        base.Start();
    }

    #endregion

    private void SetCandleActive(int index)
    {
        GameObject candle = candles[index];

        ObjectState state = candle.GetComponent<ObjectState>();
        state.Satisfied = true;
    }

    private void SetDoorMoon(int index)
    {
        GameObject door = GameObject.FindWithTag("DoorMoon");
        if (door)
        {
            DoorMoonBehavior doorBehavior = door.GetComponent<DoorMoonBehavior>();
            if (doorBehavior)
            {
                doorBehavior.SetIndex(index);
            }
        }
    }

    ///*private function*/
    int GetNextMoonIndex()
    {
        bool currentIndex = paintings[currentMoon].isRight;
        int count = moonOrders.Count;
        int selection = 0;
        // With more than two entries left, or after a long way, the pick is random. Otherwise it
        // is the first remaining painting on the same side as the current one.
        if (longWayDone == true || count > 2)
        {
            selection = moonOrders[Random.Range(0, count)];
        }
        else
        {
            for (int i = 0; i < count; ++i)
            {
                selection = moonOrders[i];
                if (paintings[selection].isRight == currentIndex)
                    break;
            }
        }

        // Records a same-side pick made with fewer than four entries left.
        longWayDone = (paintings[selection].isRight == currentIndex) && (count < 4);

        moonOrders.RemoveAt(selection);
        return selection;
    }

    List<int> GetRandomMoonOrder()
    {
        List<int> list = new List<int>();
        int startIndex = Random.Range(0, TotalSteps);
        for (int i = 0; i < TotalSteps; ++i)
        {
            list.Add((startIndex + i) % TotalSteps);
        }
        return list;
    }
}
