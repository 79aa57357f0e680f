/*
 * Places a speech bubble beside the boy or the pet, mirrors it to match their facing, and times
 * its Stop trigger. SetType must run first: it picks the icon and bubble variant, which ShowIcon,
 * HideIcon and StopAnimation then use.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubbleController : MonoBehaviour {
    
    [HideInInspector]
    public BubbleContentType contentType;
    public List<GameObject> iconList;
    public List<GameObject> bubbles;

    private GameObject icon;
    private int bubbleType;
    private Vector2 offset;
    private Vector2 petOffset = new Vector2(3.14f,0);

    /// <summary>
    /// Delay in seconds before Stop, indexed by the clamped content value, not by bubble type.
    /// </summary>
    private List<float> stayTime = new List<float>() { 1f, 2f, 0f };
    /// <summary>
    /// Offset from the character per bubble type; x is mirrored when the character faces left.
    /// </summary>
    private List<Vector2> offsets = new List<Vector2>() {

        new Vector2(-2.48f, 2.44f),
        new Vector2(-2.29f, 3.24f),
    };

    public void SetType(CharacterType chara, int bubble, BubbleContentType content, bool stayUntilMove = false) {

        int c = (int)content;
        // Out-of-range content falls back to the nearest icon: content 5 with three icons picks
        // icon 2.
        c = Mathf.Clamp(c, 0, iconList.Count - 1);

        icon = iconList[c];
        bubbleType = bubble;
        offset = offsets[bubble];
        bubbles[bubble].SetActive(true);

        // A bubble set to stay until the character moves gets no timed Stop.
        if (!stayUntilMove)
            Invoke("StopAnimation", stayTime[c]);

        switch (chara) {
            case CharacterType.Boy:
                SetPositionForBoy(); break;
            case CharacterType.Pet:
                // Example: bubble 0 on the pet gives (-2.48 + 3.14, 2.44) = (0.66, 2.44), and
                // facing left puts it at x -0.66 from the pet.
                offset += petOffset;
                SetPositionForPet(); break;
            default: break;
        }
    }

    public void ShowIcon() {
        icon.SetActive(true);
    }

    public void HideIcon() {
        icon.SetActive(false);
    }

    private void SetPositionForBoy() {
        PlayerController lucas = GameManager.instance.player;
        GameObject obj = lucas.gameObject;
        Vector3 pos = obj.transform.position;
        
        bool right = lucas.IsFacingRight();
        int mod = right ? 1 : -1;

        if (!right) {
            // Negating localScale.x mirrors the bubble art so it points the other way.
            Vector3 scale = bubbles[bubbleType].transform.localScale;
            scale.x *= -1;
            bubbles[bubbleType].transform.localScale = scale;
        }

        transform.position = pos + new Vector3(offset.x * mod, offset.y, 0);
    }

    private void SetPositionForPet() {
        PetController nana = GameManager.instance.GetPet(0);
        GameObject obj = nana.gameObject;
        Vector3 pos = obj.transform.position;

        bool right = nana.IsFacingRight();
        int mod = right ? 1 : -1;

        if (!right) {
            Vector3 scale = bubbles[bubbleType].transform.localScale;
            scale.x *= -1;
            bubbles[bubbleType].transform.localScale = scale;
        }

        transform.position = pos + new Vector3(offset.x * mod, offset.y, 0);
    }

    private void StopAnimation() {
        bubbles[bubbleType].GetComponent<Animator>().SetTrigger("Stop");
    }
}
