/// <summary>
/// Straight mover: keeps going along MoveDir at MoveSpeed (B1MoveBase does the moving). Bullets,
/// reflected bullets and straight-walking NPCs use it.
/// </summary>
public class B1Move_Normal : B1MoveBase
{
}
