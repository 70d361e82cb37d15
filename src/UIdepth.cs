/*
 * On Start, applies order as a sorting order. For UI it adds a Canvas if one is missing and turns
 * on override sorting. Otherwise it sets the order on every Renderer found on this object and its
 * children.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIdepth : MonoBehaviour {
    public int order;
    public bool isUI = true;
    // Use this for initialization
    void Start () {
        if (isUI == true)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].sortingOrder = order;
            }
        }
    }
    

   
}
