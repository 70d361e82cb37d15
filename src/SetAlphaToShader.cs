/*
 * Each frame, writes the Image's color alpha into the "_Alpha" float of its material, if a
 * material is present.
 */
using UnityEngine;

public class SetAlphaToShader : MonoBehaviour
{
    private void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {
        UnityEngine.UI.Image image = transform.GetComponent<UnityEngine.UI.Image>();
        Material m = image.material;
        if (m != null)
        {
            m.SetFloat("_Alpha", image.color.a);
        }
    }
}
