namespace UnityEngine.UI
{
    /// <summary>
    /// A follower of a UIButton3: it can swap to pressedSprite and move with the button.
    /// </summary>
    [System.Serializable]
    public class Button3GroupArray
    {
        public GameObject obj;
        public Sprite pressedSprite;
        public bool isFollow;
    }

    /// <summary>
    /// A follower's sprite and local position taken in Awake, restored on release.
    /// </summary>
    public class Button3GroupArrayInitValue
    {
        public Sprite normalSprite;
        public Vector3 initPos;
    }
}
