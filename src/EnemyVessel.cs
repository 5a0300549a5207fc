using UnityEngine;

/// <summary>
/// The enemy ship; the round is won once it is destroyed.
/// </summary>
public class EnemyVessel : MonoBehaviour
{
}
