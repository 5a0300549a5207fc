using UnityEngine;

/// <summary>
/// The deck cannon; raiders walk to its enemyPullPos to sabotage it.
/// </summary>
public class Canon : MonoBehaviour
{
    public Transform enemyPullPos;
}
