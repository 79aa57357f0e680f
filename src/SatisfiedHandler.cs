/*
 * Watches a list of targets and reacts when their combined ObjectState flags change. When enabled,
 * each frame checks whether all targets are active and whether all are satisfied. On a change it
 * calls the subclass's handleActive or handleSatisfied, optionally with the value inverted. A
 * change can also play this object's audio source and copy the new value into this object's own
 * ObjectState, either once or on every change. Awake records the starting values, so only later
 * changes reach the handlers.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class SatisfiedHandler : MonoBehaviour
{
    /**
     * Public Fields
     */
    public List<GameObject> targets;
    public bool useActive;
    public bool useSatisfied;
    public bool useInverseValue;
    public bool affectActiveState;
    public bool affectSatisfiedState;
    public bool isActiveOneOff;  //whenever object becomes active
    public bool isSatisfiedOneOff; //whenever object becomes satisfied
    public bool playSFX;

    /**
     * Protected Fields
     */
    protected bool lastActive;
    protected bool lastSatisfied;
    protected bool isActiveChanged;
    protected bool isSatisfiedChanged;

    /**
     * Protected Methods
     */
    protected virtual void Awake()
    {
        // Because the last values are seeded here, the state found at Awake never reaches the
        // handlers; subclasses must set their own starting look.
        lastActive = CheckTargetsActive();
        lastSatisfied = CheckTargetsSatisfied();
    }

    //whenever the ObjectState is changed, it will update
    protected void Update()
    {
        ObjectState objState = GetComponent<ObjectState>();
        if (useActive)
        {
            bool currentActive = CheckTargetsActive();
            // Edge detection: when targets go from not all active to all active, true differs from
            // the stored false and handleActive(true) runs once. Later frames with the same value
            // do nothing.
            if (currentActive != lastActive)
            {
                // useInverseValue flips only what the handler sees; lastActive, the sound and the
                // copied state use the raw value.
                handleActive(useInverseValue ? !currentActive : currentActive);
                lastActive = currentActive;

                // The sound plays only on a raw change to true, even when the handler receives the
                // inverted false.
                if (currentActive && playSFX)
                {
                    AudioSource aud = GetComponent<AudioSource>();
                    if (aud)
                    {
                        aud.Play();
                    }
                }

                if (affectActiveState)
                {
                    // With isActiveOneOff set, the copy happens on the first change only.
                    // isActiveChanged is set only when an ObjectState exists, so without one,
                    // later changes still attempt the copy.
                    if (!isActiveChanged || !isActiveOneOff)
                    {
                        if (objState)
                        {
                            objState.Active = currentActive;
                            isActiveChanged = true;
                        }
                    }
                }
            }
        }

        // Satisfied follows the same rules independently of Active; both can fire in one frame,
        // Active first.
        if (useSatisfied)
        {
            bool currentSatisfied = CheckTargetsSatisfied();
            if (currentSatisfied != lastSatisfied)
            {
                handleSatisfied(useInverseValue ? !currentSatisfied : currentSatisfied);
                lastSatisfied = currentSatisfied;

                if (currentSatisfied && playSFX)
                {
                    AudioSource aud = GetComponent<AudioSource>();
                    if (aud)
                    {
                        aud.Play();
                    }
                }

                if (affectSatisfiedState)
                {
                    if (!isSatisfiedChanged || !isSatisfiedOneOff)
                    {
                        if (objState)
                        {
                            objState.Satisfied = currentSatisfied;
                            isSatisfiedChanged = true;
                        }
                    }
                }
            }
        }
    }

    protected bool CheckTargetsActive()
    {
        // An empty list counts as all active, because ret stays true.
        bool ret = true;

        foreach (GameObject tar in targets)
        {
            // A missing or destroyed target makes the whole check false, as does a target without
            // an ObjectState.
            if (!tar)
            {
                ret = false;
                break;
            }

            ObjectState state = tar.GetComponent<ObjectState>();
            if (!state || !state.Active)
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    protected bool CheckTargetsSatisfied()
    {
        bool ret = true;

        foreach (GameObject tar in targets)
        {
            if (!tar)
            {
                ret = false;
                break;
            }

            ObjectState state = tar.GetComponent<ObjectState>();
            if (!state || !state.Satisfied)
            {
                ret = false;
                break;
            }
        }

        return ret;
    }

    /**
     * Abstract Methods
     */
    protected abstract void handleActive(bool isActive);

    protected abstract void handleSatisfied(bool isSatisfied);
}
