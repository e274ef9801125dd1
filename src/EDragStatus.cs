/// <summary>
/// TouchEnded comes first so that the default value lets a new press start.
/// </summary>
public enum EDragStatus
{
    TouchEnded,
    Touched,
    Drag,
    Pinched
}
