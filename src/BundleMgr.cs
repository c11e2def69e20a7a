using UnityEngine;

public class BundleMgr
{
    /// <summary>
    /// The asset at that path, read through Resources; null when there is none.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
