/*
 * A cannon ball used for thrown cargo: it shows the item sprite, spins, is pushed sideways, and
 * its scale is never allowed to drop below 1.
 */
using UnityEngine;

public class ThrowAwayItem : CanonBall
{
    public static float throwForce = 1.5f;
    public static float canonBallScaleChangeSpeed = -0.1f;
    public static float deleteAfter = 12;
    public static float horizontalThrowForce = 80;
    public static float randomRot = 4;


    public void Initialise(Sprite _sprite, float _dir) {

        // _dir is expected to be 1 or -1; the push is 80 along x times that sign.
        spriteRenderer.sprite = _sprite;
        rb.AddTorque(randomRot);
        rb.AddForce(_dir * Vector2.right * horizontalThrowForce);
    }

    public override void Update()
    {
        base.Update();
        // Runs after the base update so any shrinking there is undone, keeping the item at full
        // size.
        if (transform.localScale.x < 1) transform.localScale = Vector2.one;
    }

    public override void OnDestroy()
    {
        // Overridden with an empty body so the base class's OnDestroy logic does not run.
        return;
    }

}
