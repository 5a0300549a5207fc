/*
 * Drives an enemy raider. On deck it heads for the deck cannon's pull point; after touching a
 * ladder it is moved below deck and walks to a random favourite spot, then stands still and shakes
 * there. Touching a live, colliding player starts this raider's fighting minigame and lines the
 * raider up with that player. The state value only changes through triggers, the cannon check and
 * the minigame, and a raider leaves play through OnDeath, which also removes it from the
 * coordinator's list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Raider : MonoBehaviour
{
    public enum RaiderState { Sabotage, InCombat, Guard, ToLadder };
    public RaiderState state;
    public float movementSpeed = 3f;

    public static int inCombat = 0;
    public static float speed = 2f;
    public bool onDeck = true;
    [SerializeField] public Minigame fightingMinigame;

    public Vector2 favSpot= Vector2.zero;
    public void Start() {
        // A random resting point used once the raider is below deck.
        favSpot = new Vector2(Random.Range(-.9f, .6f), Random.Range(-.35f, .8f));
        // Starts a check that reschedules itself, so it repeats about once a second for the
        // raider's lifetime.
        StartCoroutine(AttackAllowedCheck(1f));
        // Registration with the coordinator happens here rather than in SpawnRaid.
        RaidCoordinator.Instance.activeRaiders.Add(this);
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            Player go = other.gameObject.GetComponent<Player>();
            // A raider already fighting, a ghost or a noclip player cannot start another fight.
            if (state != RaiderState.InCombat && !go.afterLife && !go.noclip)
            {
                fightingMinigame.OnMiniGameStart(go);
                // Keeps the raider's x and z but takes the player's y, so both stand level for the
                // fight.
                Vector3 alignedPosition = other.gameObject.transform.position;
                alignedPosition.x = transform.position.x;
                alignedPosition.z = transform.position.z;
                transform.position = alignedPosition;
            }

        }


        if (other.gameObject.tag == "Ladder")
        {
            onDeck = false;
            // Moves the raider to a fixed point below deck; Guard turns into Sabotage on the next
            // Update, which sends it toward favSpot.
            transform.position = new Vector3(1, -3.4f, 0);
            state = RaiderState.Guard;
        }
    }

    IEnumerator AttackAllowedCheck(float _check = 1f) {
        yield return new WaitForSeconds(_check);
        StartCoroutine(AttackAllowedCheck());
        // The jitter is no wider than the spot's 0.2 reach.
        if(IsCloseEnough(favSpot, 0.2f)) StartCoroutine(Shake(0.1f, 0.2f));
    }

    public void Update() {

        //Not moving if reached fav position below deck so it gets cool art animation.
        if (!onDeck && IsCloseEnough(favSpot, 0.2f)) return;

        // InCombat has no case, so a fighting raider does not move until the minigame changes its
        // state.
        switch (state)
        {
            case RaiderState.Sabotage:
                if (onDeck)
                {
                    // With no deck cannon the raider drops to Guard, which sets it back to
                    // Sabotage the next frame, so it keeps checking until a new cannon is spawned.
                    if (VesselManager.instance.deckCanon != null) MoveToPosition(VesselManager.instance.deckCanon.enemyPullPos.position);
                    else state = RaiderState.Guard;

                     
                }
                else
                {
                    MoveToPosition(favSpot);
                }
                break;

            case RaiderState.Guard:

                state = RaiderState.Sabotage;

                break;

            case RaiderState.ToLadder:

                break;

            default:
                break;
        }



    }


    //Utility functions!

    //Generig utils:
    private bool IsCloseEnough(Vector3 targetCoordinates, float proximityThreshold)
    {
        return Vector3.Distance(transform.position, targetCoordinates) <= proximityThreshold;
    }
    /// <summary>
    /// Returns the closest targetable player to the given point, or null when none can be targeted;
    /// on a tie the earlier player in the list wins. For example, players at distances 3, 1 and 1
    /// give the second one.
    /// </summary>
    Player GetNearestPlayer(Vector3 referencePosition)
    {

        // GetTargeatablePlayers builds a new list on every call, and each step of this method
        // calls it again.
        var count = VesselManager.instance.GetTargeatablePlayers().Count;

        // No targetable player.
        if (count == 0)
        {
            return null;
        }
        if (count == 1)
        {
            return VesselManager.instance.GetTargeatablePlayers()[0];
        }
        else
        {
            Player targetPlayer = VesselManager.instance.GetTargeatablePlayers()[0];
            float targetDistance = Vector3.Distance(targetPlayer.transform.position, referencePosition);

            for (int i = 1; i < count; i++)
            {

                Player currentPlayer = VesselManager.instance.GetTargeatablePlayers()[i];
                float distanceDiff = Vector3.Distance(currentPlayer.transform.position, referencePosition);

                if (distanceDiff < targetDistance)
                {
                    targetPlayer = currentPlayer;
                    targetDistance = distanceDiff;
                }
            }

            return targetPlayer;
        }
    }


    /// <summary>
    /// Counts live players on the same level as this raider, on deck or below.
    /// </summary>
    public int PlayersInArea() {
        int area = 0;
        foreach (var item in VesselManager.instance.playerList)
        {
            if (!item.afterLife && item.onDeck == onDeck) area++;
        }
        return area;
    }

    public void MoveToPosition(Vector2 targetPosition)
    {

        // At the target the normalized direction is zero, so the raider stops there instead of
        // overshooting.
        Vector2 direction = (targetPosition - (Vector2)transform.position).normalized;

        // Uses the shared static speed, 2 units per second by default, scaled by frame time.
        Vector2 movement = speed * direction;

        transform.Translate(movement * Time.deltaTime);


    }

    

    public void OnDeath() {
        RaidCoordinator.Instance.activeRaiders.Remove(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Jitters the raider randomly by up to magnitude on x and y each frame for the given time,
    /// then puts it back where it started, so repeated shakes do not drift it.
    /// </summary>
    IEnumerator Shake(float duration, float magnitude)
    {
        Vector3 originalPosition = transform.position;

        float elapsed = 0f;

        while (elapsed < duration)
        {
            float x = originalPosition.x + Random.Range(-1f, 1f) * magnitude;
            float y = originalPosition.y + Random.Range(-1f, 1f) * magnitude;

            transform.position = new Vector3(x, y, originalPosition.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.position = originalPosition;
    }
}
