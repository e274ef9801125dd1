/// <summary>
/// Curve presets that TransformData.SetCurveFromTransformMethod switches on.
/// </summary>
public enum TransformMethod
{
    linear,
    EaseIn,
    EaseOut,
    EaseInOut,
    Bounce,
    EaseOutElastic,
    EaseOutBack
}
