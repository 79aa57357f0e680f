// Placeholder until this level's builder is written.
public static class Level4Scene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
    }
}
