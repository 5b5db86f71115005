/*
 * Shows a tutorial hint singleton: hidden at start, then Show sets the text, activates it, and
 * moves it on screen after 1 s. It hides again 4 s later.
 */
using UnityEngine;
using System.Collections;

public class TutoAniIcon : MonoBehaviour {
    public static TutoAniIcon Self;
    UILabel mText;

    void Awake() {
        Self = this;
        // Parked far below the view so it stays unseen during the first second of Show.
        transform.localPosition = new Vector3(0f, -100000f, 0f);
        mText = transform.FindChild("TabDescRoot/Text").GetComponent<UILabel>();
    }
    void Start() {
        gameObject.SetActive(false);
    }

    public void Show(int stringID) {
        mText.text = StringTable.Get(stringID);
        gameObject.SetActive(true);
        StartCoroutine(Hide());
    }

    IEnumerator Hide() {
        yield return new WaitForSeconds(1f);
        transform.localPosition = new Vector3(0f, 0f, 0f);
        yield return new WaitForSeconds(4f);
        gameObject.SetActive(false);
    }
}
