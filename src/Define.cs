/// <summary>
/// Game-wide constants. EScene and EBGM are ints because they are passed as a scene build index and
/// a BGM index.
/// </summary>
public class Define
{
    public enum EDifficultyLevel
    {
        EASY,
        NORMAL,
        HARD
    }

    public static class EScene
    {
        public const int LANDING = 1;
    }

    public static class EBGM
    {
        public const int LANDING = 0;
    }
}
