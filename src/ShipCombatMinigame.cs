/*
 * A tug-of-war fight between a raider and a player. currentV starts at 0.5 and drains by
 * raiderRate per second, while each player press adds playerRate; falling below 0 loses the fight
 * and passing 1 wins it. The bar fill and a sword animation that pulses on each press show the
 * progress. Winning destroys the owning raider and restores the player; losing turns the player
 * into a ghost and sends the raider back to Guard.
 */
using UnityEngine;

public class ShipCombatMinigame : Minigame
{

    [Header("Mini Game Settings")]
    public float raiderRate = 0.12f;
    public float playerRate = 0.2f;

    public Raider owner; //Bad practice but fine for this use :3
    [Header("Data")]
    public float currentV = 0.5f;
    [SerializeField] public GameObject barFill;
    [SerializeField] public GameObject swordFightAnimation;
    public float maxRate = 0.1f;
    float scale = 1;
    public bool playerLeft;


    public override void OnMiniGameStart(Player _starter)
    {
        base.OnMiniGameStart(_starter);
        owner.state = Raider.RaiderState.InCombat;
        // True when the minigame sits to the left of the player, so the call below turns the
        // player to face it.
        playerLeft = transform.position.x < _starter.transform.position.x;
        starter = _starter;
        _starter.SetDirection(!playerLeft);

    }

    public override void Update()
    {

        if (minigameScreen.activeInHierarchy)
        {
            // A press sets scale to 1.4 and it shrinks by 0.8 per second, so the pulse lasts about
            // half a second.
            float fastness = 0.8f;

            if (scale > 1)
            {
                scale -= fastness * Time.deltaTime;
                swordFightAnimation.transform.localScale = Vector3.one * scale;
            }

            base.Update();

            Vector2 currentBarpos = barFill.transform.localPosition;
            // The fill's x moves opposite to currentV: 0.5 puts it at 0.5, and a full bar at 1
            // puts it at 0.
            currentBarpos.x = 1 - currentV;
            barFill.transform.localPosition = currentBarpos;


            // With no presses, 0.5 / 0.12 ≈ 4.2 seconds pass before the player loses.
            currentV -= raiderRate * Time.deltaTime;

            //Minigame lost because of raider.
            if (currentV < 0)
            {
                // Below 0 the raider wins; above 1 the player wins. Both checks run after the
                // drain in the same frame.
                OnMinigameFinished(false);
            }
            else if (currentV > 1)
            {
                OnMinigameFinished(true);
            }
        }

    }

    public override void OnMinigameFinished(bool _playerWon)
    {
        base.OnMinigameFinished(_playerWon);
    }

    public override void OnPlayerVictory()
    {
        base.OnPlayerVictory();
        owner.OnDeath();

        starter.inputEnabled = true;
        starter.noclip = false;


    }
    public override void OnPlayerDefeated()
    {
        base.OnPlayerDefeated();
        starter.SetAfterLife(true);
        // Input comes back on so the player can move as a ghost.
        starter.inputEnabled = true;

        // Guard sets the raider back to Sabotage on its next Update.
        owner.state = Raider.RaiderState.Guard;

    }


    public override void OnPlayerInteract()
    {
        base.OnPlayerInteract();

        // Three presses from 0.5 give 1.1, enough to win if they come faster than the drain.
        currentV += playerRate;

        float jump = 1.4f;
        scale = jump;
    }

    public override void CancelMinigame()
    {
        base.CancelMinigame();
        // Puts the bar back to its middle starting value.
        currentV = 0.5f;
    }

}
