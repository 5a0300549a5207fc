using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The host's part: builds the deck (scene 1) and the result screen (scene 2) in code, as the
/// engine would load them from the build, and plays frames, input and touches into them. Sprites
/// are blank placeholders.
/// </summary>
public static class Deck
{
    /// <summary>
    /// Every step is this long, so the game runs at 50 frames a second, and Run rounds any span to
    /// whole frames.
    /// </summary>
    public const float frameTime = 0.02f;
    public static Player[] players;
    public static SpriteRenderer[] hands;
    public static TakeItemInteractable station;
    public static Collider2D ladder;
    public static TextMeshProUGUI resultText;

    /// <summary>Starts the game afresh on the deck; its first frame has not run yet.</summary>
    public static void Start(int _seed = 1)
    {
        Host.buildScene = Build;
        // Held input and the random sequence are reset, so a second Start in the same process
        // plays like the first, as one test relies on.
        Input.Clear();
        Random.InitState(_seed);
        Host.Load(1);
    }

    public static void Run(float _seconds)
    {
        // This is the nearest whole number of frames: 0.5 s gives 25 steps and 9.1 s gives 455,
        // while less than 0.01 s gives none.
        for (int i = (int)(_seconds / frameTime + 0.5f); i > 0; i--) Host.Step(frameTime);
    }

    /// <summary>Presses a key or button for one frame and lets it go the next.</summary>
    public static void Press(object _keyOrButton)
    {
        // A press takes two frames of game time, 0.04 s: one held down and one let go.
        Input.Hold(_keyOrButton, true);
        Run(frameTime);
        Input.Hold(_keyOrButton, false);
        Run(frameTime);
    }

    /// <summary>Nothing detects overlaps: the host tells both sides that they touch, or part.</summary>
    public static void Touch(Component _a, Component _b, string _message = "OnTriggerEnter2D")
    {
        // Each side gets the other side's collider, so both need a Collider2D or the handler is
        // given null.
        _a.gameObject.SendMessage(_message, _b.GetComponent<Collider2D>());
        _b.gameObject.SendMessage(_message, _a.GetComponent<Collider2D>());
    }

    static void Build(int _scene)
    {
        // The same text object goes to the result screen and is kept here to be read after scene 2
        // loads.
        if (_scene == 2) resultText = Part<ResultScreen>("ResultScreen").textv = Part<TextMeshProUGUI>("Text");
        if (_scene != 1) return;

        VesselManager vessel = Part<VesselManager>("Vessel");
        // There are three spots, at x -1, 1 and 3, under the vessel, so holes move with it as it
        // sinks and there are never more than three.
        vessel.holePositions = new[] { Part<Transform>("Spot", -1, -1, vessel.transform), Part<Transform>("Spot", 1, -1, vessel.transform), Part<Transform>("Spot", 3, -1, vessel.transform) };
        vessel.holePrefab = Host.Prefab(Part<Transform>("Hole"));
        vessel.interiorWaterLine = Part<Transform>("WaterLine", 0, 0, vessel.transform).gameObject;
        vessel.enemyBoat = Part<EnemyVessel>("EnemyVessel", 12, 0);
        vessel.deckCanon = Cannon(3, -0.5f);
        // The prefab sits at the origin with its pull point at x -0.5. Instantiate keeps that as a
        // local offset, so a respawn at canonPos (3, -0.5) pulls at x 2.5.
        vessel.spawnCanonPrefab = Host.Prefab(Cannon(0, 0));
        vessel.canonPos = new Vector2(3, -0.5f);

        RaidCoordinator raid = Part<RaidCoordinator>("RaidCoordinator");
        raid.activeRaiders = new List<Raider>();
        raid.spawnSquareTopLeft = new Vector2(5, 0);
        raid.spawnSquareBottomRight = new Vector2(7, -1);
        Raider raider = Part<Raider>("Raider");
        raider.gameObject.AddComponent<Collider2D>();
        ShipCombatMinigame duel = raider.gameObject.AddComponent<ShipCombatMinigame>();
        raider.fightingMinigame = duel;
        // Instantiate remaps references inside the copied hierarchy, so each spawned raider's duel
        // points back at that raider and not at the prefab.
        duel.owner = raider;
        duel.minigameScreen = Part<Transform>("MinigameScreen", 0, 1, raider.transform).gameObject;
        // It stays hidden until a duel starts.
        duel.minigameScreen.SetActive(false);
        duel.barFill = Part<Transform>("BarFill", 0, 1, duel.minigameScreen.transform).gameObject;
        duel.swordFightAnimation = Part<Transform>("SwordFight", 0, 1, duel.minigameScreen.transform).gameObject;
        raid.raiderPrefab = Host.Prefab(raider);

        ThrowAwayItem thrown = Part<ThrowAwayItem>("ThrownItem");
        thrown.gameObject.tag = "Ball";
        thrown.spriteRenderer = thrown.gameObject.AddComponent<SpriteRenderer>();
        thrown.rb = thrown.gameObject.AddComponent<Rigidbody2D>();
        thrown.gameObject.AddComponent<Collider2D>();
        Host.Prefab(thrown);
        players = new[] { Crew(1, thrown), Crew(2, thrown) };
        // Child 1 is the hand, because the head is added before it and the repair marker after it.
        hands = new[] { players[0].transform.GetChild(1).GetComponent<SpriteRenderer>(), players[1].transform.GetChild(1).GetComponent<SpriteRenderer>() };

        station = Part<TakeItemInteractable>("CannonballStack", 1.5f, -0.5f);
        station.gameObject.AddComponent<Collider2D>();
        ladder = Part<Collider2D>("Ladder", -3, -0.5f);
        ladder.gameObject.tag = "Ladder";
    }

    static Canon Cannon(float _x, float _y)
    {
        Canon canon = Part<Canon>("Canon", _x, _y);
        canon.enemyPullPos = Part<Transform>("PullPos", _x - 0.5f, _y, canon.transform);
        return canon;
    }

    /// <summary>A keyboard crew member: body on the root, head and hand as children.</summary>
    static Player Crew(int _id, ThrowAwayItem _thrown)
    {
        Player player = Part<Player>("Player" + _id);
        GameObject go = player.gameObject;
        go.tag = "Player";
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.drag = 5;
        Serialize(player, "rb", rb);
        Serialize(player, "bodyRenderer", go.AddComponent<SpriteRenderer>());
        SpriteRenderer head = Part<SpriteRenderer>("Head", 0, 0.3f, go.transform);
        head.sprite = new Sprite { name = "Head" + _id };
        Serialize(player, "headRenderer", head);
        Serialize(player, "carryingItemRenderer", Part<SpriteRenderer>("Hand", -0.3f, 0, go.transform));
        Serialize(player, "animator", go.AddComponent<Animator>());
        Serialize(player, "colliders", new[] { go.AddComponent<Collider2D>() });
        Serialize(player, "throwAway", _thrown);
        Serialize(player, "afterLifeBodySprite", new Sprite { name = "Ghost" });
        player.repair = Part<Transform>("Repair", 0, 0, go.transform).gameObject;
        player.playerId = _id;
        // carrying indexes this array: 0 is the cannonball and -1 is an empty hand.
        player.carriableItems = new[] { new CarriableItem { handSprite = new Sprite { name = "Cannonball" }, itemSpeedMultiplier = 0.5f } };
        return player;
    }

    /// <summary>Sets a private [SerializeField], as the engine does from the scene.</summary>
    static void Serialize(object _target, string _field, object _value)
    {
        // The field must be declared on the exact runtime type of _target; a wrong name gives null
        // here and the call throws.
        _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_target, _value);
    }

    static T Part<T>(string _name, float _x = 0, float _y = 0, Transform _parent = null) where T : Component, new()
    {
        GameObject go = new GameObject(_name);
        // Positions are world coordinates, because SetParent keeps the world position: (0, 0.3)
        // under a parent at (2, 0) ends at local (-2, 0.3).
        go.transform.position = new Vector3(_x, _y);
        go.transform.SetParent(_parent);
        // The GameObject constructor already adds a Transform, so Part<Transform> returns that one
        // instead of adding a second.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
