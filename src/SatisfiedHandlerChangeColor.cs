/*
 * Tints this sprite with activeColor or inactiveColor when the watched targets' active or
 * satisfied state changes.
 */
using UnityEngine;

public class SatisfiedHandlerChangeColor : SatisfiedHandler
{
    /**
     * Public Fields
     */
    public Color activeColor;
    public Color inactiveColor;
    public bool defaultActive = true;
    
    /**
     * Protected Methods
     */
    override protected void Awake()
    {
        // The color is set from defaultActive before the base records the starting state, since
        // the base never calls the handlers for it.
        SetColor(defaultActive);
        base.Awake();
    }
    
    override protected void handleActive(bool isActive)
    {
        SetColor(isActive);
    }

    override protected void handleSatisfied(bool isSatisfied)
    {
        SetColor(isSatisfied);
    }

    /**
     * Private Methods
     */
    void SetColor(bool active)
    {
        SpriteRenderer rd = GetComponent<SpriteRenderer>();
        rd.color = active ? activeColor : inactiveColor;
    }
}
