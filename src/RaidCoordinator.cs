/*
 * Keeps a scene-wide instance that spawns a given number of raiders at random points inside a
 * rectangle set by two corners. Spawned raiders add themselves to activeRaiders, so the list does
 * not include them until their Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaidCoordinator : MonoBehaviour
{
    public static RaidCoordinator Instance;
    [SerializeField] public Raider raiderPrefab;
    [SerializeField] public List<Raider> activeRaiders;
    public Vector2 spawnSquareTopLeft;
    public Vector2 spawnSquareBottomRight;

    public void Awake()
    {
        Instance = this;
    }

    public void SpawnRaid(int _n)
    {

        for (int x = 0; x < _n; x++)
        {
            // Each axis is drawn independently between the matching corner coordinates.
            Vector2 spawnPoint = new Vector2(Random.Range(spawnSquareTopLeft.x, spawnSquareBottomRight.x), Random.Range(spawnSquareTopLeft.y, spawnSquareBottomRight.y));
            // Each Raider adds itself to activeRaiders in its own Start.
            Instantiate(raiderPrefab, spawnPoint, Quaternion.identity);
        }
    }

}
