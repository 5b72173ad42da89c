/// <summary>
/// Declares BombPawn as a Pawn subclass that adds no members of its own.
/// </summary>
public class BombPawn : Pawn {
}
