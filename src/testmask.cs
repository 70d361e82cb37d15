/*
 * Moves the y texture offset of "_MaskLayer" on the Image's material back and forth between 0 and
 * 1, easing toward each end every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class testmask : MonoBehaviour
{
    private Material maskMaterial;
    private Vector2 voffse;
    private float fvalue;
    private bool bAdd = true;
    void Start()
    {
        Image image = this.transform.GetComponent<Image>();
        maskMaterial = image.material;
        voffse = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
        if (bAdd)
        {
            // Each frame covers a deltaTime share of the remaining gap, about 1.7% at 60 fps.
            // Within 0.05 of the end, the value snaps to that end and turns around.
            fvalue = Mathf.Lerp(fvalue, 1, Time.deltaTime);
            if (Mathf.Abs(1 - fvalue) < 0.05f)
            {
                fvalue = 1;
                bAdd = false;
            }
        }
        else
        {
            fvalue = Mathf.Lerp(fvalue, 0, Time.deltaTime);

            if (Mathf.Abs(fvalue) < 0.05f)
            {
                fvalue = 0;
                bAdd = true;
            }
        }
        voffse.y = fvalue;
        maskMaterial.SetTextureOffset("_MaskLayer", voffse);
    }
}
