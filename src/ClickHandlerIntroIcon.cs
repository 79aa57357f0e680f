/*
 * A level-select button: a click reports its level name to the intro manager unless Disable has
 * greyed it out. Hovering shows selectIcon beside the button. After a click, hover no longer
 * changes the marker, so it stays on the chosen button.
 */
using UnityEngine;

public class ClickHandlerIntroIcon : ClickHandler
{
    public string level;
    public GameObject selectIcon;

    /// <summary>
    /// Separate from the base class's IsClicked property.
    /// </summary>
    private bool isClicked;
    private bool isDisabled;
    private float POSITION_OFFSET = 0.08f;

    public void ShowCollider(bool value)
    {
        GetComponent<BoxCollider2D>().enabled = value;
    }

    public void Disable()
    {
        // Dims the button to alpha 0.3; the collider is handled by ShowCollider.
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.3f);
        isDisabled = true;
    }

    public override void HandleClick()
    {
        if (!isDisabled)
        {
            (GameManager.instance.levelManager as LevelManagerLevelIntro).OnLevelButtonClick(level);

            isClicked = true;
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    private void OnMouseEnter()
    {
        if (!isClicked)
        {
            ShowSelectIcon(true);
        }
    }

    private void OnMouseExit()
    {
        if (!isClicked)
        {
            ShowSelectIcon(false);
        }
    }

    private void ShowSelectIcon(bool value)
    {
        if (value)
        {
            // Puts the marker 0.08 to the right of the button, keeping its y and setting z to 0.
            selectIcon.transform.position = new Vector3(transform.position.x + POSITION_OFFSET, selectIcon.transform.position.y, 0);
        }

        selectIcon.SetActive(value);
    }
}
