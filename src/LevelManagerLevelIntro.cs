/*
 * Runs the intro screen. Start turns off every button's collider and greys out buttons past the
 * saved progress, then plays the logo fade. The title scene comes in at 8 s, and buttons within
 * the progress count are enabled at 17 s. A button click turns every button off, stores the level
 * and fades out the music. The screen fades from 1 s, and the level is left at 3 s. GetNextLevel
 * then returns the stored name.
 */
using UnityEngine;
using System.Collections;

public class LevelManagerLevelIntro : LevelManager
{
    public ScreenFader screenFader;
    public System.Collections.Generic.List<ClickHandlerIntroIcon> buttonList;

    public GameObject logo;
    public GameObject title;
    public GameObject bg;
    public GameObject moon;
    public GameObject tower;
    public GameObject luna;

    public AudioSource btnSFX;

    private string nextLevel;

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = string.Empty;

        // nextLevel stays unset until OnLevelButtonClick stores a level name.
        return nextLevel;
    }

    public override void OnLeft()
    {
        // fade out
        AudioFadeOut(GetComponent<AudioSource>());

        base.OnLeft();
    }

    public void OnLevelButtonClick(string level)
    {
        foreach (ClickHandlerIntroIcon button in buttonList)
        {
            // Turning all colliders off blocks a second choice during the 3 s before leaving.
            button.ShowCollider(false);
        }

        nextLevel = level;

        // The fade starts at 1 s and lasts 3 s, so it is still running when EnterNextLevel fires
        // at 3 s.
        Invoke("ScreenFadeOut", 1);

        Invoke("EnterNextLevel", 3);

        AudioFadeOut(GetComponent<AudioSource>());

        btnSFX.Play();
    }

    protected override void Start()
    {
        // Progress is used as the number of unlocked buttons: with 2, buttons 0 and 1 stay usable
        // and the rest are dimmed.
        int levelCount = GameManager.instance.LevelProgress;

        // disable buttons
        for (int i = 0; i < buttonList.Count; ++i)
        {
            ClickHandlerIntroIcon button = buttonList[i];

            // Even unlocked buttons start without a collider, so nothing can be clicked during the
            // intro until EnableButton runs.
            button.ShowCollider(false);

            if (i >= levelCount)
                button.Disable();
        }

        LogoFadeInOut();

        Invoke("TitleFadeIn", 8.0f);

        Invoke("EnableButton", 17.0f);

        base.Start();
    }

    #region Private Function

    /// <summary>
    /// The logo fades in from alpha 0 over 2 s after a 1 s delay, then fades out over 1.5 s from 5
    /// s, so it is gone by about 6.5 s, before the title at 8 s.
    /// </summary>
    private void LogoFadeInOut()
    {
        Hashtable fadeFromAttr = new Hashtable();
        fadeFromAttr.Add("time", 2.0f);
        fadeFromAttr.Add("delay", 1.0f);
        fadeFromAttr.Add("easetype", "easeInQuad");
        fadeFromAttr.Add("alpha", 0);

        iTween.FadeFrom(logo, fadeFromAttr);

        Hashtable fadeToAttr = new Hashtable();
        fadeToAttr.Add("time", 1.5f);
        fadeToAttr.Add("delay", 5.0f);
        fadeToAttr.Add("easetype", "easeInQuad");
        fadeToAttr.Add("alpha", 0);

        iTween.FadeTo(logo, fadeToAttr);
    }

    /// <summary>
    /// Plays the music, then animates the scene in. The tower rises from y=-0.5 and shrinks from
    /// scale 1.2 over 4 s, and the moon comes down from y=5 over 7.5 s. The background fades in
    /// over 1 s, the tower and moon over 2 s, and luna over 2 s after 2 s. Buttons fade in over 2 s
    /// after 6 s, finishing around 16 s from scene start, before EnableButton at 17 s.
    /// </summary>
    private void TitleFadeIn()
    {
        GetComponent<AudioSource>().Play();

        title.SetActive(true);

        Hashtable moveFromAttr = new Hashtable();
        moveFromAttr.Add("time", 4.0f);
        moveFromAttr.Add("y", -0.5f);
        moveFromAttr.Add("easetype", "easeOutQuad");

        iTween.MoveFrom(tower, moveFromAttr);

        Hashtable scaleFromAttr = new Hashtable();
        scaleFromAttr.Add("time", 4.0f);
        scaleFromAttr.Add("x", 1.2f);
        scaleFromAttr.Add("y", 1.2f);
        scaleFromAttr.Add("easetype", "linear");

        iTween.ScaleFrom(tower, scaleFromAttr);

        Hashtable moonMoveFromAttr = new Hashtable();
        moonMoveFromAttr.Add("time", 7.5f);
        moonMoveFromAttr.Add("y", 5.0f);
        moonMoveFromAttr.Add("easetype", "linear");

        iTween.MoveFrom(moon, moonMoveFromAttr);

        Hashtable bgFadeFromAttr = new Hashtable();
        bgFadeFromAttr.Add("time", 1.0f);
        bgFadeFromAttr.Add("easetype", "linear");
        bgFadeFromAttr.Add("alpha", 0);

        iTween.FadeFrom(bg, bgFadeFromAttr);

        Hashtable fadeFromAttr = new Hashtable();
        fadeFromAttr.Add("time", 2.0f);
        fadeFromAttr.Add("easetype", "linear");
        fadeFromAttr.Add("alpha", 0);

        iTween.FadeFrom(tower, fadeFromAttr);
        iTween.FadeFrom(moon, fadeFromAttr);

        Hashtable lunaFadeFromAttr = new Hashtable();
        lunaFadeFromAttr.Add("time", 2.0f);
        lunaFadeFromAttr.Add("delay", 2.0f);
        lunaFadeFromAttr.Add("easetype", "easeOutQuad");
        lunaFadeFromAttr.Add("alpha", 0);

        iTween.FadeFrom(luna, lunaFadeFromAttr);

        Hashtable buttonFadeFromAttr = new Hashtable();
        buttonFadeFromAttr.Add("time", 2.0f);
        buttonFadeFromAttr.Add("delay", 6.0f);
        buttonFadeFromAttr.Add("easetype", "linear");
        buttonFadeFromAttr.Add("alpha", 0);

        foreach (ClickHandlerIntroIcon button in buttonList)
        {
            iTween.FadeFrom(button.gameObject, buttonFadeFromAttr);
        }
    }

    private void EnableButton()
    {
        int levelCount = GameManager.instance.LevelProgress;

        // Bounded by both counts, so progress above the list size stops at the last button.
        for (int i = 0; i < levelCount && i < buttonList.Count; ++i)
        {
            buttonList[i].ShowCollider(true);
        }
    }

    private void ScreenFadeOut()
    {
        screenFader.ScreenFadeOut(3.0f);
    }

    private void EnterNextLevel()
    {
        GameManager.instance.LeaveLevel(true);
    }

    #endregion
}
