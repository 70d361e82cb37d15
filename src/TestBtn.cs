/*
 * Exposes inspector settings for a smaller and a larger press scale and three durations, and
 * caches the UIButton on the same object at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestBtn : MonoBehaviour {

    private UIButton scr;

    public bool ToSet = false;

    public Vector3 vSmallScale = new Vector3(0.95f, 0.95f, 0.95f);
    public Vector3 vBigScale = new Vector3(1.05f, 1.05f, 1.05f);

    //恢复时间
    public float fDownTime = 0.15f;
    public float fUPTime = 0.15f;
    public float fRecoveTime = 0.15f;

	// Use this for initialization
	void Start () {
        scr = transform.GetComponent<UIButton>();
	}
}
