/// <summary>
/// When a [Button] method's button can be pressed. The first value is the default.
/// </summary>
public enum ButtonMode
{
    AlwaysEnabled,
    EnabledInPlayMode,
    DisabledInPlayMode
}
