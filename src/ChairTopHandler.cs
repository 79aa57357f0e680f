/*
 * Carries an attached pet along with this object. Each frame the pet is placed at its position
 * from SetPet plus however far this object has moved since then.
 */
using UnityEngine;

public class ChairTopHandler : MonoBehaviour
{
    private Transform petTf;

    private Vector3 basePos;
    private Vector3 petBasePos;

    public void SetPet(Transform pet)
    {
        petTf = pet;
        petBasePos = pet.position;
        // Reset here so the offset is measured from the moment the pet was attached, not from
        // Start.
        basePos = transform.position;
    }

    public void RemovePet()
    {
        petTf = null;
        petBasePos = Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {
        basePos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (petTf)
        {
            petTf.position = petBasePos + (transform.position - basePos);
        }
    }
}
