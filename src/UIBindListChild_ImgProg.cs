using System.Timers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// List-row progress bar that fills to cur/max.
/// </summary>
public class UIBindListChild_ImgProg : UIBindListChild_Image
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    protected void UpdateData(object data)
    {
        Hashtable param = (Hashtable)data;
        double cur = System.Convert.ToDouble(param["cur"]);
        double max = System.Convert.ToDouble(param["max"]);
        Image img = transform.GetComponent<Image>();
        if (img != null)
        {
            // For example cur 30 with max 120 gives 0.25. Image.fillAmount is clamped to the 0 to
            // 1 range, so a zero max fills the bar, or leaves it empty when cur is 0 too.
            img.fillAmount = cur == 0 ? 0f : (float)(cur / max);
        }
    }
}
