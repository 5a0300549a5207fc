using UnityEngine;

/// <summary>
/// A minigame that hooks one player: its input goes off until the minigame is won, lost or
/// cancelled, and its presses and axis are handed on here.
/// </summary>
public class Minigame : MonoBehaviour
{
    [SerializeField] public GameObject minigameScreen;
    public Player starter;

    public virtual void OnMiniGameStart(Player _starter)
    {
        starter = _starter;
        _starter.hookedMinigame = this;
        _starter.inputEnabled = false;
        // Noclip keeps other raiders from taking on a hooked player.
        _starter.noclip = true;
        _starter.ResetAnimation();
        minigameScreen.SetActive(true);
    }

    public virtual void Update()
    {
    }

    public virtual void PlayerAxis(Vector3 _axis)
    {
    }

    public virtual void OnPlayerInteract()
    {
    }

    public virtual void OnMinigameFinished(bool _playerWon)
    {
        CancelMinigame();
        if (_playerWon) OnPlayerVictory();
        else OnPlayerDefeated();
    }

    public virtual void OnPlayerVictory()
    {
    }

    public virtual void OnPlayerDefeated()
    {
    }

    public virtual void CancelMinigame()
    {
        minigameScreen.SetActive(false);
        starter.hookedMinigame = null;
    }
}
