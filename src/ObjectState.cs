/*
 * Holds two flags, active and satisfied, that other scripts read and write; Awake seeds them from
 * the inspector defaults.
 */
using UnityEngine;

public class ObjectState : MonoBehaviour
{
    /**
     * Public Fields
     */
    public bool defaultActive;
    public bool defaultSatisfied;

    /**
     * Private Fields
     */
    private bool isActive;
    private bool isSatisfied;

    /**
     * Public Properties
     */
    public bool Active { get { return isActive; } set { isActive = value; } }
    public bool Satisfied { get { return isSatisfied; } set { isSatisfied = value; } }
   
    /**
     * Unity Methods
    */
    void Awake()
    {
        // Values written by another script before this Awake runs are overwritten here.
        isActive = defaultActive;
        isSatisfied = defaultSatisfied;
    }
}
