/*
 * Holds only a sprite reference for other components to read.
 */
using UnityEngine;

public class Steal : MonoBehaviour
{
    public Sprite stealSprite;

}
