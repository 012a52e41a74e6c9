/// <summary>
/// Lifecycle states of a block, covering idle, animation phases, connection, generation and
/// rotation.
/// </summary>
public enum BlockState
{
    Normal,
    WaitAnim,
    ElectricAnim,
    AfterAnim,
    Connected,
    Generating,
    Rotating
}
