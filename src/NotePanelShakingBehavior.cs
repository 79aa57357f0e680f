/*
 * Shakes a panel in step with a separate animation. While shakeAnim is active, the panel's
 * position takes a fixed offset chosen by the name of that animation's current sprite texture.
 * Otherwise it rests at its Awake position.
 */
using UnityEngine;

public class NotePanelShakingBehavior : MonoBehaviour
{
    public GameObject shakeAnim;

    private Vector3 basePosition;

    void Awake()
    {
        basePosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!shakeAnim.activeSelf)
        {
            transform.position = basePosition;
            return;
        }

        // Any name not listed, s_0 included, falls back to the rest position.
        string textureName = shakeAnim.GetComponent<SpriteRenderer>().sprite.texture.name;
        switch (textureName)
        {
            case "s_2":
                transform.position = basePosition + new Vector3(-0.02f, 0.02f, 0f);
                break;
            case "s_3":
                transform.position = basePosition + new Vector3(0f, 0.04f, 0f);
                break;
            case "s_4":
                transform.position = basePosition + new Vector3(0.02f, 0.02f, 0f);
                break;
            case "s_0":
            default:
                transform.position = basePosition;
                break;
        }
    }
}
