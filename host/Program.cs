// The start: stands in for the engine loading the boot scene. Placeholder until the game builds.
public static class Program
{
    public static int Main(string[] args)
    {
        return 0;
    }
}
