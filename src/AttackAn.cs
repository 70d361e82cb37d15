/*
 * Shows four effect objects one at a time, each for half a second, and then hides them all. Update
 * starts this two-second sequence again whenever more than delay seconds have passed since the
 * last start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackAn :MonoBehaviour
{
	private float runTick;
	public float delay = 2f;
    public GameObject ef2;
    public GameObject ef3;
    public GameObject ef4;
    public GameObject ef1;
	// Use this for initialization
	void Start ()
	{
	}
	
     IEnumerator Randomeffect() 
    {
        // This runs before the first yield, so runTick is already updated when StartCoroutine
        // returns and Update does not start another copy on the next frame.
        runTick = Time.time;
        ef1.SetActive(true);
        ef2.SetActive(false);
        ef3.SetActive(false);
        ef4.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        ef1.SetActive(false);
        ef2.SetActive(true);
        ef3.SetActive(false);
        ef4.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        ef1.SetActive(false);
        ef2.SetActive(false);
        ef3.SetActive(true);
        ef4.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        ef1.SetActive(false);
        ef2.SetActive(false);
        ef3.SetActive(false);
        ef4.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        ef1.SetActive(false);
        ef2.SetActive(false);
        ef3.SetActive(false);
        ef4.SetActive(false);

    }

    void Update()
    {
		// runTick starts at 0, so with the default delay of 2 the first run begins once game time
		// passes 2 seconds.
		if (delay < 0.01f || runTick < 0) { return; }

		float curTime = Time.time;
		if ( (curTime - runTick) > delay)
		{
			StartCoroutine(Randomeffect());
		}
    } 
}
