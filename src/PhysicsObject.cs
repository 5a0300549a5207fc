using UnityEngine;

/// <summary>
/// A loose object on deck, as listed in VesselManager.objectList.
/// </summary>
public class PhysicsObject : MonoBehaviour
{
}
