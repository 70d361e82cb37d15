/*
 * Makes Effect blink: it is hidden two seconds after each start and shown again two seconds later.
 * Update restarts this whenever more than delay seconds have passed since the last start.
 */
using UnityEngine;
using System.Collections;

public class oldGScript : MonoBehaviour
{
    public GameObject Effect ;
    private float runTick ;
    public float delay ;
	// Use this for initialization
	void Start ()
    {
	}
	
     IEnumerator Randomeffect() 
    {
        runTick = Time.time;
        yield return new WaitForSeconds(2);
        Effect.SetActive(false);
        yield return new WaitForSeconds(2);
        Effect.SetActive(true);
    }

    void Update()
    {
		// delay defaults to 0, so nothing runs until it is set to at least 0.01.
		if (delay < 0.01f || runTick < 0) { return; }

		float curTime = Time.time;
		if ( (curTime - runTick) > delay)
		{
			StartCoroutine(Randomeffect());
		}
    } 
   
}
