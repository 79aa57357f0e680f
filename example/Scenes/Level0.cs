// Placeholder until this level's builder is written.
public static class Level0Scene
{
    public static void Build()
    {
        Common.Manager();
        Common.Camera();
    }
}
