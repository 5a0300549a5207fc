/*
 * Swaps a player's cargo: any held item is thrown out first, the fixed itemId is set, and speed
 * multipliers reset to 1.
 */
using UnityEngine;

public class TakeItemInteractable : BaseInteraction
{
    public int itemId;

    public override void OnInteractionAreaFire(Player _caller)
    {

        _caller.ThrowCurrentCargo();

        _caller.carrying = itemId;

        _caller.localPlayerAccelerationMultiplier = 1;
        _caller.localPlayerMaxSpeedMultiplier = 1;
    }
}
