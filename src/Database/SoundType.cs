/// <summary>
/// One sound kind; ButtonClick is 0, also the enum's default value.
/// </summary>
public enum SoundType
{
    ButtonClick
}
