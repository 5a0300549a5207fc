using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game played on a fresh deck from the example, then the rules the jobs rest on.
/// </summary>
public class JobTests
{
    const float frame = Deck.frameTime;
    Player one, two;
    VesselManager vessel;
    RaidCoordinator raid;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts on a fresh deck with its
    /// first frame already run.
    /// </summary>
    public JobTests()
    {
        Deck.Start();
        Deck.Run(frame);
        one = Deck.players[0];
        two = Deck.players[1];
        vessel = VesselManager.instance;
        raid = RaidCoordinator.Instance;
    }

    Raider SpawnOne()
    {
        raid.SpawnRaid(1);
        Deck.Run(frame);
        return raid.activeRaiders[0];
    }

    [Fact]
    public void SteeringMovesThePlayerAlongItsAxes()
    {
        Input.SetAxis("Horizontal1", 1);
        Deck.Run(frame);
        // Steering sets drag to 0, flips the body to face right and mirrors the hand from x -0.3
        // to 0.3.
        Assert.Equal(0, one.GetComponent<Rigidbody2D>().drag);
        Assert.True(one.GetComponent<Animator>().GetBool("moving"));
        Assert.True(one.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(0.3f, Deck.hands[0].transform.localPosition.x, 3);
        Deck.Run(0.5f);
        Assert.True(one.transform.position.x > 0);
        Assert.Equal(-0.5f, one.transform.position.y, 3);

        Input.SetAxis("Horizontal1", 0);
        Deck.Run(frame);
        Assert.Equal(5, one.GetComponent<Rigidbody2D>().drag);
        Assert.False(one.GetComponent<Animator>().GetBool("moving"));
    }

    [Fact]
    public void SteeringIsCappedSlowedByCargoAndDraggedWithoutInput()
    {
        // Player 2 carries the cannonball, which is set up with itemSpeedMultiplier 0.5.
        two.carrying = 0;
        Input.SetAxis("Horizontal1", 1);
        Input.SetAxis("Horizontal2", 1);
        for (int i = 0; i < 30; i++)
        {
            Deck.Run(frame);
            // Force is added only below the cap, so one push at most carries the speed past it.
            Assert.True(one.GetComponent<Rigidbody2D>().velocity.magnitude < Player.globalPlayerMaxSpeed + Player.globalPlayerAcceleration * frame);
        }
        // From their slots, x = -1 and x = 0: the one carrying the cannonball went less far.
        Assert.True(two.transform.position.x < one.transform.position.x + 1);

        one.inputEnabled = false;
        Deck.Run(frame);
        // With input off the drag is 30, against 5 when the player is only idle.
        Assert.Equal(30, one.GetComponent<Rigidbody2D>().drag);
    }

    [Fact]
    public void ControllerPlayerSteersTakesThrowsAndDuelsThroughItsButton()
    {
        Deck.Start();
        Player pad = Deck.players[0];
        // In controller mode the player reads the J axis and the Fire1J button instead of the
        // keyboard.
        pad.controllerMode = true;
        Input.SetAxis("Horizontal1J", 1);
        Deck.Run(0.3f);
        Input.SetAxis("Horizontal1J", 0);
        Assert.True(pad.transform.position.x > -0.5f);

        Deck.Touch(pad, Deck.station);
        // At the station the button takes the item (carrying 0); away from it the same button
        // throws it (-1).
        Deck.Press("Fire1J");
        Assert.Equal(0, pad.carrying);
        Deck.Touch(pad, Deck.station, "OnTriggerExit2D");
        Deck.Press("Fire1J");
        Assert.Equal(-1, pad.carrying);

        RaidCoordinator.Instance.SpawnRaid(1);
        Deck.Run(frame);
        Raider raider = RaidCoordinator.Instance.activeRaiders[0];
        Deck.Touch(raider, pad);
        Deck.Press("Fire1J");
        // The duel bar starts at 0.5, and one press pushes it past 0.6.
        Assert.True(((ShipCombatMinigame)raider.fightingMinigame).currentV > 0.6f);
    }

    [Fact]
    public void TakeAnItemAtTheStationAndThrowItAway()
    {
        Deck.Touch(one, Deck.station);
        Assert.Same(Deck.station, one.currentTargetInteraction);
        Deck.Press(KeyCode.Space);
        Assert.Equal(0, one.carrying);
        Assert.Equal("Cannonball", Deck.hands[0].sprite.name);

        Deck.Touch(one, Deck.station, "OnTriggerExit2D");
        Assert.Null(one.currentTargetInteraction);
        // The player faces right, so the throw lands beyond the hand at +0.3.
        one.SetDirection(true);
        Deck.Press(KeyCode.Space);
        ThrowAwayItem item = Object.FindObjectOfType<ThrowAwayItem>();
        Deck.Run(0.5f);
        Assert.Equal(-1, one.carrying);
        Assert.Null(Deck.hands[0].sprite);
        Assert.True(item.transform.position.x > one.transform.position.x + 0.3f);
        Assert.Equal("Cannonball", item.spriteRenderer.sprite.name);
        Assert.True(item.rb.angularVelocity > 0);
        // Facing right does not mirror the thrown item's scale.
        Assert.Equal(1, item.transform.localScale.x);
    }

    [Fact]
    public void TakingThrowsTheHeldItemFirstAndHoldingFreezesSteering()
    {
        one.carrying = 0;
        one.localPlayerMaxSpeedMultiplier = 0.5f;
        Deck.Touch(one, Deck.station);
        Input.SetAxis("Horizontal1", 1);
        // Holding Space at the station while carrying throws the held item, takes a cannonball and
        // resets the speed multiplier to 1.
        Input.Hold(KeyCode.Space, true);
        Deck.Run(0.5f);
        Assert.NotNull(Object.FindObjectOfType<ThrowAwayItem>());
        Assert.Equal(0, one.carrying);
        Assert.Equal(1, one.localPlayerMaxSpeedMultiplier);
        // Steering is frozen while Space is held, so from x -1 the player stays below -0.9 despite
        // the axis.
        Assert.True(one.transform.position.x < -0.9f);
        Assert.False(one.repair.activeSelf);
        Input.Hold(KeyCode.Space, false);
        // The repair marker is back within two frames of letting go.
        Deck.Run(2 * frame);
        Assert.True(one.repair.activeSelf);
    }

    [Fact]
    public void GhostDropsCargoReturnsWhereItDiedAndRevivesOnQ()
    {
        one.carrying = 0;
        one.SetAfterLife(true);
        SpriteRenderer body = one.GetComponent<SpriteRenderer>();
        Assert.Equal(-1, one.carrying);
        Assert.False(one.GetComponent<Collider2D>().enabled);
        Assert.Equal("Ghost", body.sprite.name);
        Assert.Equal(0.6f, body.color.a);
        Assert.Equal(0.5f, one.localPlayerMaxSpeedMultiplier);

        one.transform.position = new Vector3(5, 5);
        // Once off screen, the ghost returns to where it died, at x -1.
        body.isVisible = false;
        Deck.Run(frame);
        Assert.Equal(-1, one.transform.position.x, 3);

        body.isVisible = true;
        one.transform.position = new Vector3(5, 5);
        // Q revives only the ghost: player 2 stays at 1.5 and player 1 is back at its start, (-1,
        // -0.5).
        two.transform.position = new Vector3(1.5f, 0);
        Deck.Press(KeyCode.Q);
        Assert.Equal(1.5f, two.transform.position.x, 2);
        Assert.False(one.afterLife);
        Assert.True(one.GetComponent<Collider2D>().enabled);
        Assert.Equal(1, body.color.a);
        Assert.Equal(1, one.localPlayerMaxSpeedMultiplier);
        Assert.Equal(-1, one.transform.position.x, 2);
        Assert.Equal(-0.5f, one.transform.position.y, 2);
    }

    [Fact]
    public void FriendlyBallParksThePlayerThenRespawnsItAsAGhost()
    {
        one.carrying = 0;
        Deck.Press(KeyCode.Space);
        ThrowAwayItem ball = Object.FindObjectOfType<ThrowAwayItem>();
        Deck.Touch(ball, two);
        Assert.True(ball.hitPlayerMode);
        Assert.Equal("Head2", ball.spriteRenderer.sprite.name);
        // A ball from a crew mate parks the hit player off screen at x 20 with input off.
        Assert.Equal(20, two.transform.position.x);
        Assert.False(two.inputEnabled);

        // The player comes back as a ghost at x 0 after 8 s: not yet at 7.9 s, but by 8.1 s.
        Deck.Run(7.9f);
        Assert.False(two.afterLife);
        Deck.Run(0.2f);
        Assert.True(two.afterLife);
        Assert.Equal(0, two.transform.position.x, 2);
    }

    [Fact]
    public void EnemyBallDoesNothingToAPlayer()
    {
        GameObject enemy = new GameObject("EnemyBall") { tag = "Ball" };
        enemy.AddComponent<EnemyCanonBall>();
        // An object tagged Ball that carries EnemyCanonBall is ignored by the player.
        two.gameObject.SendMessage("OnTriggerEnter2D", enemy.AddComponent<Collider2D>());
        Deck.Run(frame);
        Assert.True(two.inputEnabled);
        Assert.Equal(0, two.transform.position.x, 2);
    }

    [Fact]
    public void SpawnRaidListsEachRaiderOnceUntilItDies()
    {
        raid.SpawnRaid(2);
        Deck.Run(frame);
        Assert.Equal(2, raid.activeRaiders.Distinct().Count());
        Assert.Equal(2, raid.activeRaiders.Count);
        // The spawn square spans x 5 to 7, and the lower bound leaves room for float error.
        Assert.All(raid.activeRaiders, r => Assert.InRange(r.transform.position.x, 4.9f, 7));

        Raider dead = raid.activeRaiders[0];
        dead.OnDeath();
        // Destroy is deferred, so one frame runs before the raider compares equal to null.
        Deck.Run(frame);
        Assert.Single(raid.activeRaiders);
        Assert.True(dead == null);
    }

    [Fact]
    public void RaidersWalkToTheCannonGuardWithoutItAndGoBelowByTheLadder()
    {
        Raider raider = SpawnOne();
        Vector3 pull = vessel.deckCanon.enemyPullPos.position;
        float before = Vector3.Distance(raider.transform.position, pull);
        Deck.Run(0.5f);
        // A raider closes the distance at Raider.speed per second, so 0.5 s takes off speed * 0.5.
        Assert.Equal(before - Raider.speed * 0.5f, Vector3.Distance(raider.transform.position, pull), 2);

        Object.Destroy(vessel.deckCanon.gameObject);
        // Two frames after its cannon is gone the raider guards, and one frame later it sabotages.
        Deck.Run(2 * frame);
        Assert.Equal(Raider.RaiderState.Guard, raider.state);
        Deck.Run(frame);
        Assert.Equal(Raider.RaiderState.Sabotage, raider.state);

        Deck.Touch(raider, Deck.ladder);
        Assert.False(raider.onDeck);
        // The ladder sends the raider below deck, to y -3.4.
        Assert.Equal(-3.4f, raider.transform.position.y, 3);
        Deck.Run(frame);
        before = Vector3.Distance(raider.transform.position, raider.favSpot);
        Deck.Run(0.5f);
        Assert.Equal(before - Raider.speed * 0.5f, Vector3.Distance(raider.transform.position, raider.favSpot), 2);
        // At its spot it stays, but for a small jitter.
        Deck.Run(before / Raider.speed);
        for (int i = 0; i < 150; i++)
        {
            Deck.Run(frame);
            Assert.True(Vector3.Distance(raider.transform.position, raider.favSpot) < 0.5f);
        }
    }

    [Fact]
    public void DuelWonByPressingDestroysTheRaiderAndFreesThePlayer()
    {
        Raider raider = SpawnOne();
        ShipCombatMinigame duel = (ShipCombatMinigame)raider.fightingMinigame;
        Deck.Touch(raider, two);
        Assert.Same(duel, two.hookedMinigame);
        Assert.False(two.inputEnabled);
        Assert.True(two.noclip);
        Assert.True(two.GetComponent<SpriteRenderer>().flipX);
        Assert.False(two.GetComponent<Animator>().GetBool("moving"));
        Assert.Equal(Raider.RaiderState.InCombat, raider.state);
        Assert.Equal(two.transform.position.y, raider.transform.position.y, 3);
        Assert.True(duel.minigameScreen.activeSelf);
        Deck.Run(frame);
        // The bar fill sits at x = 1 - currentV.
        Assert.Equal(1 - duel.currentV, duel.barFill.transform.localPosition.x, 2);

        // Three presses from 0.5 win the duel.
        for (int i = 0; i < 3; i++) Deck.Press(KeyCode.Keypad0);
        Assert.Empty(raid.activeRaiders);
        Assert.True(raider == null);
        Assert.Null(two.hookedMinigame);
        Assert.True(two.inputEnabled);
        Assert.False(two.noclip);
        Assert.Equal(0.5f, duel.currentV);
    }

    [Fact]
    public void DuelLostMakesThePlayerAGhostAndTheRaiderGuard()
    {
        Raider raider = SpawnOne();
        ShipCombatMinigame duel = (ShipCombatMinigame)raider.fightingMinigame;
        Deck.Touch(raider, two);
        // This waits at most 300 frames, 6 s, for the bar to run out.
        for (int i = 0; i < 300 && !two.afterLife; i++) Deck.Run(frame);
        Assert.True(two.afterLife);
        Assert.Equal(Raider.RaiderState.Guard, raider.state);
        Assert.False(duel.minigameScreen.activeSelf);
        Assert.Null(two.hookedMinigame);
        Assert.Equal(0.5f, duel.currentV);
        Deck.Run(frame);
        Assert.Equal(Raider.RaiderState.Sabotage, raider.state);
    }

    [Fact]
    public void RaiderTakesOnOnlyALivingCollidablePlayerOutOfCombat()
    {
        Raider raider = SpawnOne();
        Deck.Touch(raider, two);
        // A raider already in a duel ignores a second player.
        Deck.Touch(raider, one);
        Assert.Null(one.hookedMinigame);

        raid.SpawnRaid(1);
        Deck.Run(frame);
        Raider other = raid.activeRaiders[1];
        Deck.Touch(other, two);
        one.SetAfterLife(true);
        // The other raider ignores player 2, who is busy, and player 1, who is a ghost, so it
        // keeps sabotaging.
        Deck.Touch(other, one);
        Assert.Same(raider.fightingMinigame, two.hookedMinigame);
        Assert.Null(one.hookedMinigame);
        Assert.Equal(Raider.RaiderState.Sabotage, other.state);
    }

    [Fact]
    public void HolesFloodTheHullAndFixedHolesDrain()
    {
        vessel.CreateHole();
        Transform spot = vessel.holePositions.Single(p => p.childCount == 1);
        Transform hole = spot.GetChild(0);
        Assert.Equal(spot.position.x, hole.position.x);
        Deck.Run(2);
        // The flood rises by flowPerHole per second for each open hole, and the water line's local
        // y follows floodLevel.
        Assert.Equal(2 * vessel.flowPerHole, vessel.floodLevel, 3);
        Assert.Equal(vessel.floodLevel, vessel.interiorWaterLine.transform.localPosition.y, 2);

        vessel.FixHole(hole.gameObject);
        Deck.Run(0.5f);
        Assert.True(hole == null);
        Assert.Equal(0, spot.childCount);
        // Once the hole is fixed the hull drains 1/13 per second, so 0.5 s takes off about 0.0385.
        Assert.Equal(2 * vessel.flowPerHole - 0.5f / 13, vessel.floodLevel, 3);
    }

    [Fact]
    public void NoMoreHolesThanPositionsAndAFreedSpotTakesANewOne()
    {
        // The fourth hole finds no free spot and is not made.
        for (int i = 0; i < 4; i++) vessel.CreateHole();
        Assert.Equal(3, vessel.activeHoles);
        Assert.All(vessel.holePositions, p => Assert.Equal(1, p.childCount));

        vessel.FixHole(vessel.holePositions[1].GetChild(0).gameObject);
        // One frame lets the fixed hole go and frees its spot.
        Deck.Run(frame);
        vessel.CreateHole();
        Assert.All(vessel.holePositions, p => Assert.Equal(1, p.childCount));
    }

    [Fact]
    public void FullHullSinksTheShipAndLosesTheRound()
    {
        vessel.CreateHole();
        // A full hull sinks the vessel to about y -3 within 1 s with the crew still alive. 1.4 s
        // later both are ghosts, the round is lost and the countdown is under way.
        vessel.floodLevel = 1;
        Deck.Run(1);
        Assert.Equal(-3, vessel.transform.position.y, 1);
        Assert.Equal(2, vessel.GetLivePlayers());
        Deck.Run(1.4f);
        Assert.True(one.afterLife && two.afterLife);
        Assert.Equal("Defeat!", ResultScreen.text);
        Assert.True(vessel.endGameCounter < 10);
    }

    [Fact]
    public void VictoryCountsDownToTheResultScreenAndBackToSceneZero()
    {
        Object.Destroy(vessel.enemyBoat.gameObject);
        Deck.Run(1);
        Assert.Equal("Victory!", ResultScreen.text);
        // The countdown starts at 10 s, so 9 s are left after 1 s.
        Assert.Equal(9, vessel.endGameCounter, 1);
        Deck.Run(9.1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Victory!", Deck.resultText.text);
        Deck.Run(15.1f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CannonRespawnsAtItsPlaceAndRaidersHeadToItsPullPoint()
    {
        Object.Destroy(vessel.deckCanon.gameObject);
        vessel.QueueNewCanon();
        // The new cannon comes 15 s after QueueNewCanon, at canonPos with its pull point 0.5 to
        // its left.
        Deck.Run(14.9f);
        Assert.True(vessel.deckCanon == null);
        Deck.Run(0.2f);
        Assert.Equal(vessel.canonPos.x, vessel.deckCanon.transform.position.x);
        Assert.Equal(vessel.canonPos.x - 0.5f, vessel.deckCanon.enemyPullPos.position.x);

        Raider raider = SpawnOne();
        float before = Vector3.Distance(raider.transform.position, vessel.deckCanon.enemyPullPos.position);
        Deck.Run(0.5f);
        // 0.5 s closes 1, so Raider.speed is 2 here.
        Assert.Equal(before - 1, Vector3.Distance(raider.transform.position, vessel.deckCanon.enemyPullPos.position), 2);
    }

    [Fact]
    public void TeleportMovesThePlayerAfterTheDelayWithInputBack()
    {
        // TakeOffScreen parks the player at x 20. Teleport moves it after the 1 s delay, gives
        // input back and clears noclip.
        one.TakeOffScreen();
        one.Teleport(new Vector2(2, 0), 1);
        Deck.Run(0.9f);
        Assert.Equal(20, one.transform.position.x, 2);
        Deck.Run(0.2f);
        Assert.Equal(2, one.transform.position.x, 2);
        Assert.Equal(0, one.transform.position.y, 2);
        Assert.True(one.inputEnabled);
        Assert.False(one.noclip);
    }

    [Fact]
    public void CrewCountsSkipGhostsAndTargetsSkipNoclip()
    {
        Raider raider = SpawnOne();
        Assert.Equal(2, vessel.GetLivePlayers());
        Assert.Equal(2, raider.PlayersInArea());
        two.SetAfterLife(true);
        // Being off deck drops player 1 from the deck count but keeps it targetable; noclip alone
        // removes it.
        one.onDeck = false;
        Assert.Equal(1, vessel.GetLivePlayers());
        Assert.Equal(0, vessel.GetLivePlayersOnDeck());
        Assert.Equal(0, raider.PlayersInArea());
        Assert.Equal(new[] { one }, vessel.GetTargeatablePlayers());
        one.noclip = true;
        Assert.Empty(vessel.GetTargeatablePlayers());
    }
}
