/*
 * Pet version of the center exit: a click moves the pet 5 units beyond this object. When
 * leaveCollider is touched, it shows the leave animation, mirrored to flipPosition if the pet
 * faces left, then disables and hides the pet. Unlike the player version, the camera is not fixed.
 */
using UnityEngine;

public class ClickHandlerCenterExitForPet : PetClickHandler
{
    public GameObject leaveAnim;
    public PetController pet;
    public EdgeDetectorBehavior leaveCollider;

    private bool isLeaving = false;

    public float flipPosition = -1.54f;

    public override void HandleClick()
    {
        float pos = gameObject.transform.position.x;

        if (pos > pet.charaPosition)
        {
            pos += 5.0f;
        }
        else
        {
            pos -= 5.0f;
        }

        // Keeps the pet's current y, so only x changes.
        pet.StartMoving(new Vector2(pos, pet.transform.position.y), 0, false);

        isLeaving = true;
    }

    protected virtual void Update()
    {
        if (isLeaving && leaveCollider.IsTouched())
        {
            Transform anim = leaveAnim.transform;

            leaveAnim.SetActive(true);

            if (!pet.IsFacingRight())
            {
                Vector2 scale = anim.localScale;
                scale.x *= -1;
                anim.localScale = scale;

                anim.position = new Vector3(flipPosition, anim.position.y, anim.position.z);
            }
            else
            {

            }

            GameManager.instance.DisablePet();
            pet.Hide();

            isLeaving = false;
        }
    }
}
