/*
 * Runs the player's ship as a scene-wide singleton. Holes are created at random free spots and
 * repaired through FixHole, and their count sets how fast floodLevel rises; the level drains when
 * no holes are open, and once it reaches 1 the ship sinks. A sunk ship turns every player into a
 * ghost, and losing all live players or the enemy boat counts down endGameCounter before the
 * result scene loads. It also lists players for raiders to target and respawns the deck cannon
 * after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VesselManager : MonoBehaviour
{
    public static VesselManager instance;
    [Header("Vessel Data")]
    public float y = 0.5f;
    public List<Player> playerList = new List<Player>();
    public List<PhysicsObject> objectList = new List<PhysicsObject>();
    public float endGameCounter = 10;
    /// <summary>
    /// Free hole spots; together with activeHoles they always add up to the number of holePositions
    /// while holes go through CreateHole and FixHole.
    /// </summary>
    List<GameObject> availableSpots = new List<GameObject>(); // Spots where tear can spawn into.

    public static float deckMinY = -1.2f;

    [Header("Settings")]
    public float canonRespawnTime = 15;
    public float flowPerHole = 0.025f;
    public float turbulenceStrenght = 40;

    public Transform holePrefab;

    [Header("Vessel References")]
    public GameObject interiorWaterLine;
    public float floodLevel;
    public Transform[] holePositions;
    public EnemyVessel enemyBoat;
    public Canon deckCanon;
    public Canon spawnCanonPrefab;
    public Vector2 canonPos;
    public int activeHoles = 0;
    public void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    public void Start()
    {
        foreach (Transform item in holePositions)
        {
            availableSpots.Add(item.gameObject);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        ManageFloodGraphics();

        // With no holes open the level drains at 1/13 per second, so a full level empties in about
        // 13 seconds.
        if (activeHoles == 0 && floodLevel > 0)
        {
            floodLevel -= Time.deltaTime / 13;
        }

        // Two holes at 0.025 raise the level by 0.05 per second, about 20 seconds from empty to
        // full; at 1 or more the ship moves down 3 units per second instead.
        if (floodLevel < 1)
        {
            floodLevel += (flowPerHole * activeHoles * Time.deltaTime);
        }
        else {
            transform.position+= Vector3.up * -3* Time.deltaTime;
        }

        // Once the ship has sunk to y = -7, every player is made a ghost on each frame.
        if (transform.position.y <= -7) {
            foreach (Player item in playerList)
            {
                item.SetAfterLife(true);
            }
        }


        // If both end conditions hold, the counter drains twice as fast and "Victory!" is kept
        // because it is written second.
        if (GetLivePlayers() == 0)
        {
            ResultScreen.text = "Defeat!";
            endGameCounter -= Time.deltaTime;
        }
        if (enemyBoat == null)
        {
            ResultScreen.text = "Victory!";
            endGameCounter -= Time.deltaTime;
        }

        // Scene 2 shows ResultScreen.text.
        if (endGameCounter <= 0) SceneManager.LoadScene(2);

    }

    void ManageFloodGraphics() {

        interiorWaterLine.transform.localPosition = new Vector3(0, floodLevel);

    }
    
    public int GetLivePlayers() {
        int count = 0;
        foreach (Player item in playerList)
        {
            if (!item.afterLife) count++;
        }
        return count;
    }
    
    public int GetLivePlayersOnDeck() {
        int count = 0;
        foreach (Player item in playerList)
        {
            if (!item.afterLife && item.onDeck) count++;
        }
        return count;
    }

    public void CreateHole() {

        // Once every position holds a hole, further calls do nothing.
        if (activeHoles < holePositions.Length)
        {

            activeHoles++;
            int i = Random.Range(0, availableSpots.Count);
            // The hole is parented to its spot so FixHole can find the spot again through its
            // parent.
            Instantiate(holePrefab, availableSpots[i].transform.position, Quaternion.identity).SetParent(availableSpots[i].transform);
            availableSpots.RemoveAt(i);

        }

    }

    /// <summary>
    /// Returns a new list of live players that still collide.
    /// </summary>
    public List<Player> GetTargeatablePlayers() {

        List<Player> players = new List<Player>();
        foreach (Player player in playerList)
        {
            if (!player.afterLife && !player.noclip) players.Add(player);
        }

        return players;
    }

    /// <summary>
    /// Expects a hole made by CreateHole, whose parent is its spot, so the spot goes back into the
    /// free pool.
    /// </summary>
    public void FixHole(GameObject _hole) {
        activeHoles--;
        availableSpots.Add(_hole.transform.parent.gameObject);
        Destroy(_hole);
    }

    public void WhileOnTurbulence() { 

    }

    public void QueueNewCanon() {
        StartCoroutine(NewCannon());
    }

    public void OnDestroy()
    {
    }

    /// <summary>
    /// After canonRespawnTime seconds (15 by default) a new cannon is placed at canonPos and
    /// becomes deckCanon, which raiders use as their target.
    /// </summary>
    public IEnumerator NewCannon(){
        yield return new WaitForSeconds(canonRespawnTime);
        deckCanon = Instantiate(spawnCanonPrefab, canonPos, Quaternion.identity);
    }
}
