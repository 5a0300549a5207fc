using UnityEngine;

/// <summary>
/// An interaction area: a player inside its trigger has it as currentTargetInteraction, and its
/// action key fires it.
/// </summary>
public class BaseInteraction : MonoBehaviour
{
    public virtual void OnInteractionAreaFire(Player _caller)
    {
    }

    public virtual void OnInteractionAreaHoldFire(Player _caller)
    {
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player") other.gameObject.GetComponent<Player>().currentTargetInteraction = this;
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            Player go = other.gameObject.GetComponent<Player>();
            // Another area entered in between keeps the target.
            if (go.currentTargetInteraction == this) go.currentTargetInteraction = null;
        }
    }
}
