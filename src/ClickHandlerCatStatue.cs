/*
 * Acts as an exit that opens only once the target's ObjectState is satisfied. Before that, a click
 * starts the level 6 handle rotation, triggers the statue animation after 0.3 s and plays music
 * after 1 s. Once the target is satisfied, or when there is no target, a click makes the player
 * leave toward isRight.
 */
using UnityEngine;

public class ClickHandlerCatStatue : ClickHandler
{
    public Animator catStatue;
    public GameObject target;

    private bool isSatisfied = false;

    public bool isRight = true;

    public override void HandleClick()
    {
        if (null == target)
        {
            GameManager.instance.levelManager.PlayerLeaveLevel(isRight);

            return;
        }

        if (isSatisfied)
        {
            GameManager.instance.levelManager.PlayerLeaveLevel(isRight);
        }
        else
        {
            (GameManager.instance.levelManager as LevelManagerLevel6).StartRotateHandle();

            Invoke("PlayCatAnimation", 0.3f);
            Invoke("PlayMusic", 1.0f);
        }
    }

    protected override void Update()
    {
        base.Update();
        // Polls the target each frame until it is satisfied, then latches isSatisfied and raises
        // targetPosOffset to 2.
        if (isSatisfied || null == target)
            return;

        ObjectState state = target.GetComponent<ObjectState>();

        if (state && state.Satisfied)
        {
            isSatisfied = true;
            targetPosOffset = 2.0f;
        }
    }

    private void PlayCatAnimation()
    {
        catStatue.SetTrigger("Trigger");
    }

    private void PlayMusic()
    {
        GetComponent<AudioSource>().Play();
    }
}
