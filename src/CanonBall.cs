using UnityEngine;

/// <summary>
/// A cannonball in flight: its scale changes each frame, and one that hits a player shows that
/// player's head.
/// </summary>
public class CanonBall : MonoBehaviour
{
    [SerializeField] public SpriteRenderer spriteRenderer;
    [SerializeField] public Rigidbody2D rb;
    public float scaleChangeSpeed = -0.1f;
    public bool hitPlayerMode;

    public virtual void Update()
    {
        transform.localScale = transform.localScale + Vector3.one * scaleChangeSpeed * Time.deltaTime;
    }

    public virtual void OnDestroy()
    {
    }

    public void ToggleHitPlayerMode(Sprite _playerHead)
    {
        hitPlayerMode = true;
        spriteRenderer.sprite = _playerHead;
    }
}
