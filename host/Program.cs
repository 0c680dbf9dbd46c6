// The start: does Unity's part (placeholder until the start issue fills it).
public static class Program
{
    public static void Main(string[] args)
    {
    }
}
