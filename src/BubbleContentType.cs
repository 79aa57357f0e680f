// What a thought bubble shows: its value picks BubbleController's icon and stay time. A negative
// value thinks without a bubble.
public enum BubbleContentType
{
    NONE = -1,
    LOCK = 0
}
