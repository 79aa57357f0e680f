/*
 * Base for pet-clickable objects. It registers with the game manager on Start, unregisters on
 * destroy, and offers empty occupy, release and click hooks for subclasses.
 */
using UnityEngine;

public abstract class PetClickHandler : MonoBehaviour
{
    public int layer;
    public float rightPosOffset;
    public bool needPetBeClose = true;
    public Vector2 landPos = Vector2.zero;

    private Vector2 offset = new Vector2(1.05f, -3.07f);

    public virtual void Ocuupy() { }
    public virtual void Release() { }
    public virtual void HandleClick() { }

    protected virtual void Start()
    {
        // The fixed offset is added once at Start, so the inspector value of landPos is relative
        // to it.
        landPos += offset;
        GameManager.instance.AddPetClickBehavior(this);
    }

    protected void OnDestroy()
    {
        GameManager.instance.RemovePetClickBehavior(this);
    }
}
