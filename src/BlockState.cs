/// <summary>
/// Hanging and dragged, falling, then landed with its mass restored.
/// </summary>
public enum BlockState
{
    DRAG,
    DYNAMIC_STAR,
    DYNAMIC_MASSUP
}
