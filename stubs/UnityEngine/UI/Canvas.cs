// Stand-in for the Unity engine's UI: Canvas, CanvasGroup and GraphicRaycaster keep the values set.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour { }
}
