using UnityEngine;

/// <summary>
/// Switches the payline lights and the lamps that count the selected lines.
/// </summary>
public class LightController : MonoBehaviour {
    // In BetLineController's lineMap order: middle, bottom, top, top diagonal, bottom diagonal.
    public GameObject[] betLines;
    // One lamp per selectable line.
    public GameObject[] betLights;

    public void MiddleWon() {
        betLines[0].SetActive(true);
    }

    public void BottomWon() {
        betLines[1].SetActive(true);
    }

    public void TopWon() {
        betLines[2].SetActive(true);
    }

    public void TopDiagonalWon() {
        betLines[3].SetActive(true);
    }

    public void BottomDiagonalWon() {
        betLines[4].SetActive(true);
    }

    public void BetLightUp() {
        foreach (var light in betLights) {
            if (!light.activeSelf) {
                light.SetActive(true);
                return;
            }
        }
    }

    public void BetLightDown() {
        for (var i = betLights.Length - 1; i >= 0; i--) {
            if (betLights[i].activeSelf) {
                betLights[i].SetActive(false);
                return;
            }
        }
    }
}
