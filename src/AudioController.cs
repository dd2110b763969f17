/*
 * Gives other components one call per sound effect, each starting an AudioSource assigned in the
 * inspector.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
    public AudioSource ReelSpinning;
    public AudioSource Stopper;
    public AudioSource Payout;
    public AudioSource SmallWin;
    public AudioSource ButtonPress;
    public AudioSource Excite1;
    public AudioSource Excite2;
    public AudioSource Excite3;

    public void PlayReelSpinningSound() {
        ReelSpinning.Play();
    }

    public void PlayStopperSound() {
        Stopper.Play();
    }

    /// <summary>
    /// A payout layers two clips, starting both the payout source and the small-win source
    /// together.
    /// </summary>
    public void PlayPayoutSound() {
        Payout.Play();
        SmallWin.Play();
    }

    public void PlayButtonPressSound() {
        ButtonPress.Play();
    }

    public void PlayExciteSound1() {
        Excite1.Play();
    }

    public void PlayExciteSound2() {
        Excite2.Play();
    }

    public void PlayExciteSound3() {
        Excite3.Play();
    }
}
