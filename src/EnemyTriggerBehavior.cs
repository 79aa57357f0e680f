/*
 * Reports itself to the level-4 manager in two ways: once invokeTime seconds after Start, and
 * again whenever an object tagged Pet enters its trigger.
 */
using UnityEngine;

public class EnemyTriggerBehavior : MonoBehaviour
{
    public int enemyLevel;
    public bool triggerBird;
    public int birdDrawer;
    public Vector3 birdPosition;
    public Vector2 birdEndPosOffset;

    public bool triggerThorn;
    public int thornDrawer;
    public Vector3 thornPosition;

    public float invokeTime;
    public int drawer;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if ("Pet" == other.gameObject.tag)
        {
            LevelManagerLevel4 level4 = GameManager.instance.levelManager as LevelManagerLevel4;
            level4.OnEnemyTrigger(this);
        }
    }

    private void Start()
    {
        Invoke("CallLM", invokeTime);
        // Thorn takes precedence: when both flags are set, triggerBird is cleared at Start.
        if (triggerThorn)
        {
            triggerBird = false;
        }
    }

    private void CallLM()
    {
        LevelManagerLevel4 level4 = GameManager.instance.levelManager as LevelManagerLevel4;
        level4.OnEnemyTrigger(this);
    }
}
