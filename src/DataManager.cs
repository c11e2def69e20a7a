public class DataManager
{
    /// <summary>
    /// Whole seconds since 1970-01-01 UTC.
    /// </summary>
    public static int GetUnixTime()
    {
        return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
