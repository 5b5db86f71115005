/*
 * Each frame, calls UFO with mTargetTransform on any hurdle overlapping a 32-by-240 box offset
 * left and below this object.
 */
using UnityEngine;

public class UFOBox : MonoBehaviour {
    int mHurdleLayer;
    public Transform mTargetTransform;
    Vector3 CenterOffset;
    Vector3 Size;

    void Awake() {
        CenterOffset = new Vector3(-64f, -110f, 0f);
        Size = new Vector3(32f, 240f, 0.0f);
    }

    void Update() {
        Hurdle hurdle = HurdleManager.Self.Hit(transform.position + CenterOffset, Size);
        if (hurdle != null) {
            hurdle.UFO(mTargetTransform);
        }
    }

    public void Active(bool active) {
        gameObject.SetActive(active);
    }

}
