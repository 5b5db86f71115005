/*
 * Sweeps a wave along x at 400 units a second from 0. It keeps its sound looping, and each frame
 * calls Tsunami() on any hurdle overlapping a 10-by-600 box centred 300 above the wave.
 */
using UnityEngine;

public class Tsunami : MonoBehaviour {
    int mHurdleLayer;
    FX mFX;
    Vector3 CenterOffset;
    Vector3 Size;
    Vector3 mPosition = Vector3.zero;
    public float DISTANCE = 1600f;

    void Awake() {
        transform.position = Vector3.zero;
        CenterOffset = new Vector3(0f, 300f, 0f);
        Size = new Vector3(10f, 600f, 0f);
        mHurdleLayer = LayerMask.NameToLayer("Hurdle");
        mFX = GetComponent<FX>();
        mPosition.z = -1f;
    }
    void Update() {
        mPosition.x += Time.deltaTime * 400f;

        mFX.Position = mPosition;
        if (!CCSound.IsPlaying("tail_tsunami")) {
            CCSound.Play("tail_tsunami");
        }

        // At DISTANCE 1600 the sweep has run 4 s; x goes back to 0 and the effect and sound are
        // stopped.
        if (mPosition.x > DISTANCE) {
            CCSound.Stop("tail_tsunami");
            mPosition.x = 0f;
            mFX.Stop(true);
        }

        Hurdle hurdle = HurdleManager.Self.Hit(mPosition + CenterOffset, Size);
        if (hurdle != null) {
            hurdle.Tsunami();
        }
    }
}
