/*
 * Takes the children of this object as four effects and shows them one at a time in a slow random
 * rhythm. Each effect waits 3 to 4 seconds, stays visible alone for 10 to 19 seconds, and is then
 * hidden. Update restarts the whole sequence once delay seconds have passed since the previous
 * start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Buildeffect :MonoBehaviour
{
    /// <summary>
    /// Start fills this with every direct child in hierarchy order. The coroutine reads indexes 0
    /// to 3, so at least four children are needed.
    /// </summary>
    private List<Transform> Myeffect = new List<Transform>();

    private float runTick;
    public float delay;
	// Use this for initialization
	void Start ()
	{
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            Transform ef = this.transform.GetChild(i);
            // Every child starts hidden, so what shows is decided only by the coroutine.
            ef.gameObject.SetActive(false);
            Myeffect.Add(ef);
        }
	}
	
    IEnumerator Randomeffect() 
    {
        runTick = Time.time;
        // This is the integer overload of Random.Range, which excludes the upper bound, so the
        // wait is 3 or 4 seconds. Range(10, 20) later gives 10 to 19 seconds.
        yield return new WaitForSeconds(Random.Range(3, 5));
        Myeffect[0].gameObject.SetActive(true);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(10, 20));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        // One full run is four rounds of (3–4 s hidden + 10–19 s shown), which is 52 to 92
        // seconds.
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(3, 5));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(true);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(10, 20));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(3, 5));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(true);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(10, 20));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
        yield return new WaitForSeconds(Random.Range(3, 5));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(true);
        yield return new WaitForSeconds(Random.Range(10, 20));
        Myeffect[0].gameObject.SetActive(false);
        Myeffect[1].gameObject.SetActive(false);
        Myeffect[2].gameObject.SetActive(false);
        Myeffect[3].gameObject.SetActive(false);
    }

    void Update()
    {
		// delay has no default value, so it stays 0 and nothing runs unless it is set in the
		// Inspector.
		if (delay < 0.01f || runTick < 0) { return; }

		float curTime = Time.time;
		if ( (curTime - runTick) > delay)
		{
			StartCoroutine(Randomeffect());
		}
    } 
}
