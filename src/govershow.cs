/*
 * Shows govershowe for two seconds after a random wait of 5 to 10 seconds. Update starts each run
 * once delay seconds have passed since the previous start.
 */
using UnityEngine;
using System.Collections;

public class GoverShow : MonoBehaviour
{
    	private float runTick;
	public float delay;
    public GameObject govershowe;
	// Use this for initialization
	void Start ()
	{
		
	}
	
     IEnumerator Randomeffect() 
    {
        runTick = Time.time;
        // Float overload of Random.Range, so any wait from 5 to 10 seconds can occur.
        yield return new WaitForSeconds(Random.Range(5f, 10f));
        govershowe.SetActive(true);
        yield return new WaitForSeconds(2);
        govershowe.SetActive(false);
    }

        void Update()
    {
		if (delay < 0.01f || runTick < 0) { return; }

		float curTime = Time.time;
		if ( (curTime - runTick) > delay)
		{
			StartCoroutine(Randomeffect());
		}
    } 
}
