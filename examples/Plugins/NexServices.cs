// Part of the example (to be written).
public static class NexServicesExample
{
    public static void Run()
    {
    }
}
