/// <summary>
/// A cannonball fired by the enemy vessel; it does nothing to players.
/// </summary>
public class EnemyCanonBall : CanonBall
{
}
