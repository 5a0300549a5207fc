using UnityEngine;

/// <summary>
/// An item a player can carry: the sprite shown in its hand and how much it slows the player.
/// </summary>
[System.Serializable]
public class CarriableItem
{
    public Sprite handSprite;
    public float itemSpeedMultiplier = 1;
}
