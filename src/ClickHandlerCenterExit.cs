/*
 * Sends the player walking 5 units past this object, on the side away from the player. Once
 * leaveCollider reports a touch, it shows the leave animation, disables the player, fixes the
 * camera and hides the player. isLeaving makes that ending run once per click.
 */
using UnityEngine;

public class ClickHandlerCenterExit : ClickHandler
{
    public GameObject leaveAnim;
    public PlayerController player;
    public EdgeDetectorBehavior leaveCollider;

    private bool isLeaving = false;

    public float flipPosition = 31.7f;

    public override void HandleClick()
    {
        float pos = gameObject.transform.position.x;

        // With the object at x=10 and the player at 4, the walk target is 15, so the player passes
        // through the exit.
        if (pos > player.charaPosition)
        {
            pos += 5.0f;
        }
        else
        {
            pos -= 5.0f;
        }

        player.StartMoving(pos, true);

        isLeaving = true;
    }

    protected override void Update()
    {
        base.Update();
        if (isLeaving && leaveCollider.IsTouched())
        {
            Transform anim = leaveAnim.transform;

            leaveAnim.SetActive(true);

            // When the player faces left, the animation is mirrored and placed at x=flipPosition.
            if (!player.IsFacingRight())
            {
                Vector2 scale = anim.localScale;
                scale.x *= -1;
                anim.localScale = scale;

                anim.position = new Vector3(flipPosition, anim.position.y, anim.position.z);
            }
            else
            {

            }

            GameManager.instance.DisablePlayer();
            Camera.main.GetComponent<CameraController>().FixCamera(true);
            player.Hide();

            isLeaving = false;
        }
    }
}
