/*
 * Runs a level where enemy triggers open drawers that release a bird or a thorn, and where the
 * pet's layer decides its gravity, movement and whether it falls. OnEnemyTrigger keeps one current
 * trigger script, replacing it only with a higher enemyLevel; OnEnemyHit removes the thorn, drops
 * the pet and clears it. Each frame Update refreshes the player's shadow, reacts to pet layer
 * changes and, while the pet is on layer 6, schedules PetFall by name when the warning area or
 * unicorn horn is touched. The first horn touch also swaps the shadow mask and sets levelClear,
 * after which enemy triggers are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManagerLevel4 : LevelManager
{
    public GameObject petObj;
    public EdgeDetectorBehavior playerShadow;
    public EdgeDetectorBehavior warningArea;
    public UnicornHornBehavior unicornHorn;
    public GameObject shadowCollider;
    public GameObject bird;
    public GameObject thorn;
    public List<GameObject> drawers;
    public Sprite shadowMask;
    public Material material;
    public float showShadowMinPos;
    public float showShadowMaxPos;

    PetController pet;
    EnemyTriggerBehavior currentScript;
    List<int> drawerPool;
    bool startFall;
    int petLayer;

    bool levelClear;
    bool waitingToFall;

    public override string GetNextLevel(out string loadingScene)
    {
        loadingScene = "LoadingUpstairs";
        return "Level6";
    }

    public void OnEnemyTrigger(EnemyTriggerBehavior script)
    {
        // Only a strictly higher enemyLevel replaces the current trigger: with current level 2, an
        // incoming 2 is ignored and a 3 is accepted.
        if (levelClear || (null != currentScript && script.enemyLevel <= currentScript.enemyLevel)) return;

        currentScript = script;

        if (script.triggerBird)
        {
            // The drawer index is kept on the script so OnEnemyHit can find the same drawer later.
            script.birdDrawer = script.drawer;
            GameObject drawer = drawers[script.birdDrawer];
            drawer.GetComponent<ClickHandlerDrawer>().Open(false, currentScript.birdPosition, currentScript.birdEndPosOffset);
        }

        if (script.triggerThorn)
        {
            script.thornDrawer = script.drawer;
            GameObject drawer = drawers[script.thornDrawer];
            drawer.GetComponent<ClickHandlerDrawer>().Open(true, currentScript.thornPosition, Vector2.zero);
        }
    }

    public void OnEnemyHit()
    {
        // Assumes an accepted trigger is still current; currentScript is dereferenced without a
        // null check.
        if (currentScript.triggerThorn)
        {
            GameObject drawer = drawers[currentScript.thornDrawer];
            GameObject thorn = drawer.GetComponent<ClickHandlerDrawer>().enemy;
            if (null != thorn) thorn.GetComponent<ThornBehavior>().DestroyEnemy();
        }

        pet.StartDropping();

        ResetDrawerPool();

        currentScript = null;
    }

    void ResetDrawerPool()
    {
        // Refills the pool with all five drawer indices.
        drawerPool = new List<int>(new int[] { 0, 1, 2, 3, 4 });
    }

    int GetRandomDrawer()
    {
        // Draws without replacement: with pool {0,1,2,3,4}, index 2 returns drawer 2 and leaves
        // {0,1,3,4} until the next reset.
        int index = Random.Range(0, drawerPool.Count);
        index = Mathf.Clamp(index, 0, drawerPool.Count - 1);
        int drawerIndex = drawerPool[index];
        drawerPool.RemoveAt(index);
        return drawerIndex;
    }

    protected override void Start()
    {
        pet = petObj.GetComponent<PetController>();
        GameManager.instance.EnablePet();
        
        ResetDrawerPool();

        player.EnterLevel(GameManager.instance.IsStartFromLeft());
        pet.EnterLevel(GameManager.instance.IsStartFromLeft());

        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        UpdatePlayerShadow();

        // While PetFall is pending, layer handling and fall checks are skipped so the fall is not
        // scheduled twice.
        if (waitingToFall) return;
        
        // petLayer holds the last seen layer, so this block runs only on a change; it starts at 0,
        // so a pet starting on layer 0 triggers nothing.
        if (petLayer != pet.charaLayer)
        {
            petLayer = pet.charaLayer;

            // Layers 0 and 6 restore gravity 3 and free movement, and any other layer locks both
            // movement directions; layer 6 also enables the shadow collider, which PetFall
            // disables again.
            if (0 == petLayer || 6 == petLayer)
            {
                petObj.GetComponent<Rigidbody2D>().gravityScale = 3;
                this.pet.DisableMoving(true, false);
                this.pet.DisableMoving(false, false);
                if (6 == petLayer) shadowCollider.GetComponent<EdgeCollider2D>().enabled = true;
            }
            else
            {
                this.pet.DisableMoving(true, true);
                this.pet.DisableMoving(false, true);
            }
        }

        if (pet.charaLayer != 6)
        {
            // Leaving layer 6 clears startFall, so coming back can cause another fall.
            if (startFall) startFall = false;
            return;
        }

        if ((!warningArea.IsTouched() && !unicornHorn.IsTouched()) || startFall) return;
        
        // A fall is held back only while the shadow is touched and the player stands still.
        if (playerShadow.IsTouched() && !player.IsMoving()) return;

        float delay = 0;

        // Runs once, because levelClear stays set; the 0.2 s delay is added only on this path.
        if (!levelClear && unicornHorn.IsTouched())
        {
            unicornHorn.Trigger();
            GameManager.instance.DisablePet();
            material.SetTexture("_MaskTex", shadowMask.texture);
            levelClear = true;

            delay = 0.2f;
        }

        waitingToFall = true;
        Invoke("PetFall", delay);
    }

    void PetFall()
    {
        shadowCollider.GetComponent<EdgeCollider2D>().enabled = false;
        pet.StartFalling();
        GameManager.instance.EnablePet();
        startFall = true;
        waitingToFall = false;
        currentScript = null;
        ResetDrawerPool();
    }

    void UpdatePlayerShadow()
    {
        // Both bounds are exclusive, so a player exactly at showShadowMinPos or showShadowMaxPos
        // gets the empty texture.
        bool visible = player.charaPosition > showShadowMinPos && player.charaPosition < showShadowMaxPos;
        CombineTexture combine = player.GetComponent<CombineTexture>();
        combine.UseEmptyTexture(!visible);
    }
}
