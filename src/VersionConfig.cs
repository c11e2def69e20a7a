/// <summary>
/// Version settings; nothing is cached here, so clearing on exit has nothing to drop.
/// </summary>
public class VersionConfig
{
    public static void Clear()
    {
    }
}
