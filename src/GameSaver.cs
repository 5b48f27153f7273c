/// <summary>
/// Holds one public static flag, StopAllSaves, with no other members.
/// </summary>
public class GameSaver
{
    public static bool StopAllSaves;
}
