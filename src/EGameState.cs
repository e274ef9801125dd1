/// <summary>
/// Stage flow: the countdown (Ready), resizing (Play), then the result (Check).
/// </summary>
public enum EGameState
{
    Ready,
    Play,
    Check
}
