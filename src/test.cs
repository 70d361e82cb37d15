using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class test : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Image tempIm = this.transform.GetComponent<Image>();
        Material tempMat = tempIm.material;
        Vector2 tempTexOffset = new Vector2(0, 0.5f);
        // Offsets the "Culling" texture property by half its height.
        tempMat.SetTextureOffset("Culling", tempTexOffset);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
