using UnityEngine;

/// <summary>
/// An object on deck that the vessel's motion moves.
/// </summary>
public class PhysicsObject : MonoBehaviour
{
}
