/*
 * Shows the selected paylines by flashing the first numLines of them through LightController, in a
 * fixed order: middle, bottom, top, then the two diagonals. ShowLines hides every bet line and
 * starts one flash coroutine per selected line, and each coroutine hides its line again after one
 * second.
 */
using System;
using System.Collections;
using UnityEngine;

public class BetLineController : MonoBehaviour {
    public LightController lightController;

    private Action[] lineMap;

    private void Start() {
        lineMap = new Action[] {
            lightController.MiddleWon,
            lightController.BottomWon,
            lightController.TopWon,
            lightController.TopDiagonalWon,
            lightController.BottomDiagonalWon
        };
    }

    private void OnDisable() {
        StopAllCoroutines();
    }

    public void ShowLines(int numLines) {
        // The map is also built here because ShowLines can be called before Start has run.
        if (lineMap == null) {
            lineMap = new Action[] {
                lightController.MiddleWon,
                lightController.BottomWon,
                lightController.TopWon,
                lightController.TopDiagonalWon,
                lightController.BottomDiagonalWon
            };
        }

        // Stopping earlier flashes prevents an old coroutine from hiding a line partway through
        // the new display.
        StopAllCoroutines();

        for (int i = 0; i < lightController.betLines.Length; i++) {
            lightController.betLines[i].SetActive(false);
            if (i < numLines) {
                StartCoroutine(LineFlash(i));
            }
        }
    }

    private IEnumerator LineFlash(int idx) {
        lineMap[idx]();
        yield return new WaitForSeconds(1);
        lightController.betLines[idx].SetActive(false);
    }
}
