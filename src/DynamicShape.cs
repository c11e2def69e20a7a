/// <summary>
/// Shape of a block's colliders.
/// </summary>
public enum DynamicShape
{
    Box
}
