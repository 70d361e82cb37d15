using UnityEngine;

/// <summary>
/// Panel child that moves in from its rest position plus offset, or back out to it, over the given
/// time (UIAnima3 drives it).
/// </summary>
public class ChildMoveAnima : MonoBehaviour
{
    public Vector3 offset = new Vector3(0f, -100f, 0f);
    private Vector3 vRestPos;
    private bool bInit = false;

    void Init()
    {
        if (bInit)
        {
            return;
        }
        bInit = true;
        vRestPos = transform.localPosition;
    }

    public void StartAnima(float fTime)
    {
        Init();
        iTween.Stop(gameObject);
        transform.localPosition = vRestPos + offset;
        iTween.MoveTo(gameObject, iTween.Hash("position", vRestPos, "islocal", true, "time", fTime));
    }

    public void HideAnima(float fTime)
    {
        Init();
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, iTween.Hash("position", vRestPos + offset, "islocal", true, "time", fTime));
    }
}
