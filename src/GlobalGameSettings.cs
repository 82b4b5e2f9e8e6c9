/// <summary>
/// Static flags any script can read; all three start false.
/// </summary>
public static class GlobalGameSettings
{
    public static bool isSoundActive;
    public static bool isFullScreenActive;
    public static bool changed;
}
