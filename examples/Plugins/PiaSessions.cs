// Part of the example (to be written).
public static class PiaSessionsExample
{
    public static void Run()
    {
    }
}
