/*
 * Contract for items a player can pick up, drop and use.
 */
using UnityEngine;

public interface IHoldable
{
    void PickUp();
    void Drop();
    void Use();
}
