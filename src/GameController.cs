using UnityEngine;

/// <summary>
/// Runs the spin; the bonus reads from it how many reels are still spinning.
/// </summary>
public class GameController : MonoBehaviour {
    public int spinnersGoing;
}
