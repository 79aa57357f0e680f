/*
 * Shows the end screen by hiding the background, thank-you text and picture, then fading and
 * moving them in one after another with iTween. The timeline runs background 0.1–1.9 s, text
 * 1.9–3.3 s, text move 4.9–5.7 s and picture 6.6–7.5 s. The click collider is enabled at 7.5 s, as
 * the picture finishes; clicking calls BackToMenu to leave.
 */
using System.Collections;
using UnityEngine;

public class LevelManagerLevelDemoEnd : LevelManager
{
    public GameObject bg;
    public GameObject thankYou;
    public GameObject pic;
    public GameObject clickCollider;
    public ScreenFader screenFader;

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = string.Empty;
        return "LevelIntro";
    }

    public void BackToMenu()
    {
        // The collider is turned off first so a second click cannot call LeaveLevel again.
        clickCollider.SetActive(false);
        GameManager.instance.LeaveLevel(true);
    }

    public override void OnLeft()
    {
        AudioFadeOut(GetComponent<AudioSource>());
        base.OnLeft();
    }

    protected override void Start()
    {
        // A zero-time fade to alpha 0 hides all three objects at once before the delayed fades
        // run.
        Hashtable hash = new Hashtable();
        hash.Add("time", 0);
        hash.Add("alpha", 0);
        iTween.FadeTo(bg, hash);
        iTween.FadeTo(thankYou, hash);
        iTween.FadeTo(pic, hash);

        hash = new Hashtable();
        hash.Add("time", 1.8f);
        hash.Add("delay", 0.1f);
        hash.Add("easetype", "easeInQuad");
        hash.Add("alpha", 1);
        iTween.FadeTo(bg, hash);

        hash = new Hashtable();
        hash.Add("time", 1.4f);
        hash.Add("delay", 1.9f);
        hash.Add("easetype", "easeInQuad");
        hash.Add("alpha", 1);
        iTween.FadeTo(thankYou, hash);

        hash = new Hashtable();
        hash.Add("time", 0.8f);
        hash.Add("delay", 4.9f);
        hash.Add("y", 4.56f);
        hash.Add("easetype", "easeOutQuad");
        iTween.MoveTo(thankYou, hash);

        hash = new Hashtable();
        hash.Add("time", 0.9f);
        hash.Add("delay", 6.6f);
        hash.Add("easetype", "easeInQuad");
        hash.Add("alpha", 1);
        iTween.FadeTo(pic, hash);

        Invoke("EnableLink", 7.5f);

        base.Start();
    }

    void EnableLink()
    {
        clickCollider.SetActive(true);
    }
}
