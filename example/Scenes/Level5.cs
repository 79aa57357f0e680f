// Placeholder until this level's builder is written.
public static class Level5Scene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
    }
}
