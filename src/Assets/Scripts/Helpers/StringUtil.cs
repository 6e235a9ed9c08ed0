/// <summary>
/// True only for a non-null string with a non-whitespace character.
/// </summary>
public static class StringUtil
{
    public static bool IsNotBlank(string value)
    {
        return !string.IsNullOrWhiteSpace(value);
    }
}
