using Console = System.Console;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// One short round on the deck, played with scripted input as two people at one keyboard would.
Deck.Start();
// The first frame has not run after Start, so one is run before anything on the deck is read.
Deck.Run(Deck.frameTime);
Player one = Deck.players[0], two = Deck.players[1];
VesselManager vessel = VesselManager.instance;
RaidCoordinator raid = RaidCoordinator.Instance;
Console.WriteLine($"Deck: player 1 at {one.transform.position}, player 2 at {two.transform.position}");

Input.SetAxis("Horizontal1", 1);
Deck.Run(0.8f);
Input.SetAxis("Horizontal1", 0);
// Walking there touches nothing, because no overlaps are detected, so the contact is sent by hand.
Deck.Touch(one, Deck.station);
Deck.Press(KeyCode.Space);
Console.WriteLine($"Player 1 walks right into the station and takes a cannonball: at {one.transform.position}, carrying {one.carrying} ({Deck.hands[0].sprite.name})");

// Leaving the station makes the next Space throw the cannonball instead of taking another.
Deck.Touch(one, Deck.station, "OnTriggerExit2D");
Input.SetAxis("Horizontal1", 1);
Deck.Run(0.5f);
Input.SetAxis("Horizontal1", 0);
Deck.Press(KeyCode.Space);
ThrowAwayItem thrown = Object.FindObjectOfType<ThrowAwayItem>();
Vector3 thrownFrom = thrown.transform.position;
Deck.Run(0.5f);
Console.WriteLine($"Player 1 walks off and throws it: item flies from {thrownFrom} to {thrown.transform.position}, carrying {one.carrying}");

raid.SpawnRaid(2);
Deck.Run(Deck.frameTime);
Console.WriteLine($"A raid spawns: {raid.activeRaiders.Count} raiders at {string.Join(", ", raid.activeRaiders.Select(r => r.transform.position))}");

Input.SetAxis("Horizontal2", 1);
Deck.Run(0.8f);
Input.SetAxis("Horizontal2", 0);
Raider raider = raid.activeRaiders[0];
// This waits at most 500 frames, 10 s, in case the raider never comes within 0.5.
for (int frame = 0; frame < 500 && Vector3.Distance(raider.transform.position, two.transform.position) > 0.5f; frame++) Deck.Run(Deck.frameTime);
Deck.Touch(raider, two);
Console.WriteLine($"A raider reaches player 2 at {two.transform.position}: duel on, {raider.state}, player 2 input {two.inputEnabled}");
int presses = 0;
while (raid.activeRaiders.Contains(raider) && presses++ < 20) Deck.Press(KeyCode.Keypad0);
Console.WriteLine($"Player 2 presses {presses} times and wins: {raid.activeRaiders.Count} raider left, player 2 input {two.inputEnabled}");

vessel.CreateHole();
Deck.Run(4);
Console.WriteLine($"A hole opens: after 4 s floodLevel {vessel.floodLevel:0.000}, water line at {vessel.interiorWaterLine.transform.localPosition}");
vessel.FixHole(vessel.holePositions.First(spot => spot.childCount > 0).GetChild(0).gameObject);
Deck.Run(1);
Console.WriteLine($"The hole is fixed: {vessel.activeHoles} holes, after 1 s floodLevel {vessel.floodLevel:0.000}");

Object.Destroy(vessel.enemyBoat.gameObject);
Deck.Run(1);
Console.WriteLine($"The enemy vessel goes down: \"{ResultScreen.text}\", {vessel.endGameCounter:0.0} s to go");
// About 9 s of the countdown were left, and the extra 0.1 s makes sure it has run out. The result
// screen then holds for 15 s before scene 0.
Deck.Run(9.1f);
Console.WriteLine($"Scene {SceneManager.GetActiveScene().buildIndex}: the result screen shows \"{Deck.resultText.text}\"");
Deck.Run(15.1f);
Console.WriteLine($"15 s later scene {SceneManager.GetActiveScene().buildIndex} loads");
