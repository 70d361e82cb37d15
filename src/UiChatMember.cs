using UnityEngine;

/// <summary>
/// Script on a chat row; UIScrollRect1 shows or hides the row through it.
/// </summary>
public class UiChatMember : MonoBehaviour
{
    public void SetUiActive(bool bAct)
    {
        gameObject.SetActive(bAct);
    }
}
