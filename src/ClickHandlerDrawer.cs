/*
 * Runs one drawer encounter. Open plays the open animation, shows a plant or feather indicator
 * after 0.3 s, then spawns a thorn or bird enemy at the given position and links it back to this
 * drawer. Close, called on click and by BirdBehavior when its flight ends, stops responses. After
 * an optional 0.5 s wait for the plant to fade, Disable plays the close animation and destroys the
 * indicator and enemy. isDisabled stops a pending spawn after Close.
 */
using UnityEngine;

public class ClickHandlerDrawer : ClickHandler
{
    [HideInInspector]
    public GameObject enemy;
    public GameObject feather;
    public GameObject plant;
    public GameObject bird;
    public GameObject thorn;
    public Vector3 featherOffset;
    public Vector3 plantOffset;

    private Animator animator;
    private bool isPlant;
    private GameObject indicator;
    private Vector3 enemyPos;
    private Vector2 birdEndPos;

    private bool isDisabled;

    public void Open(bool showPlant, Vector3 enemyPosition, Vector2 birdEndPosOffset)
    {
        GetComponent<Animator>().SetTrigger("Play");

        isPlant = showPlant;

        enemyPos = enemyPosition;

        birdEndPos = birdEndPosOffset;

        // Cleared so TriggerEnemy can spawn again after an earlier Disable.
        isDisabled = false;

        Invoke("ShowIndicator", 0.3f);
    }

    public void Close()
    {
        float delay = 0;

        // Only the plant indicator gets a disappear animation and the 0.5 s wait; a feather is
        // removed with no delay.
        if (indicator && isPlant)
        {
            indicator.GetComponent<Animator>().SetTrigger("Disappear");

            delay = 0.5f;
        }

        // Stays false until TriggerEnemy spawns the next enemy.
        isResponsable = false;
        Invoke("Disable", delay);
    }

    public override void HandleClick()
    {
        base.HandleClick();

        Close();
    }

    private void Awake()
    {
        // Starts closed: responses are off, and once Disable runs, isDisabled stays true until
        // Open.
        Close();
    }

    private void ShowIndicator()
    {
        float delay = 0.5f;

        if (isPlant)
        {
            indicator = Instantiate(plant, transform.position + plantOffset, Quaternion.identity) as GameObject;
            delay = 0.5f;
        }
        else
        {
            indicator = Instantiate(feather, transform.position + featherOffset, Quaternion.identity) as GameObject;
            delay = 0.5f;
        }

        // The delay ends at 0, so the enemy is spawned with no added wait after the indicator.
        delay = 0;

        Invoke("TriggerEnemy", delay);
    }

    private void TriggerEnemy()
    {
        // Skips the spawn when Close has run between Open and now.
        if (isDisabled)
            return;

        if (isPlant)
        {
            enemy = Instantiate(thorn, enemyPos, Quaternion.identity) as GameObject;

            enemy.GetComponent<ThornBehavior>().drawer = this;
        }
        else
        {
            enemy = Instantiate(bird, enemyPos, Quaternion.identity) as GameObject;

            enemy.GetComponent<BirdBehavior>().SetEndPosOffset(birdEndPos);

            enemy.GetComponent<BirdBehavior>().drawer = this;
        }

        isResponsable = true;
    }

    private void Disable()
    {
        GetComponent<Animator>().SetTrigger("Close");

        if (indicator)
        {
            Destroy(indicator);
        }

        if (enemy)
        {
            if (isPlant)
            {
                enemy.GetComponent<ThornBehavior>().DestroyEnemy();
            }
            else
            {
                enemy.GetComponent<BirdBehavior>().DestroyEnemy();
            }
        }

        enemy = null;

        isDisabled = true;
    }
}
