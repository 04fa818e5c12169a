/*
 * Asset that groups the prefabs and tunables the game reads through GameController.Settings. It is
 * created from the Game asset menu, with WorldHeight defaulting to 30 and no stickman colors.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettings", menuName = "Game/Game Settings", order = 1)]
public class GameSettings : ScriptableObject
{
    public CollectableGlow CollectableGlowPrefab;
    public float WorldHeight = 30f;
    public GameObject CoinPrefab;
    public GameObject FuelPrefab;
    public GameObject MagnetPrefab;
    public List<Color> StickmanColors = new List<Color>();
}
