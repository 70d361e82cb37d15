/*
 * Makes this object, and text if it is set, jump up by moveLen after a random delay of 1 to 5
 * seconds. It then bounces back down to the starting height. Update starts a new jump whenever
 * more than delay seconds have passed since the last start.
 */
using UnityEngine;
using System.Collections;

public class Path_itween : MonoBehaviour {
	private float runTick;
	public float delay ;
	public float moveLen;
	private float starmove,starcmovelen;
	public GameObject text ;
	// Use this for initialization
	void Start () {
		// Both tweens use absolute y values based on this recorded height, so repeated jumps do
		// not drift.
		starmove = this .gameObject.transform.localPosition.y;

	}
	

	private void complete()
	{
		// iTween calls this by name when the upward move ends. It returns to the starting y over
		// 0.5 seconds with a bounce.
		var backArgs = new Hashtable();
		backArgs.Add("y", starmove);
		backArgs.Add("time", 0.5);
		backArgs.Add("islocal", true);
      backArgs.Add("easetype", iTween.EaseType.easeOutBounce);
		iTween.MoveTo(this.gameObject, backArgs);
		if(text!=null)iTween.MoveTo(this.text, backArgs);
		

	}
    void AnimationItween()
    {
		// runTick is set when the tween is scheduled, not when it ends. The next run therefore
		// starts delay seconds after this one, whatever the 1 to 5 second wait turns out to be.
		runTick = Time.time;
		float fWait = UnityEngine.Random.Range(1f,5f);
        var args = new Hashtable();
        args.Add("y", starmove+moveLen);
		args.Add("time", 0.1);
		args.Add("islocal", true);
        args.Add("easetype", iTween.EaseType.easeOutCirc);
		args.Add("delay",fWait);
		args.Add("oncomplete","complete");

		args.Add("oncompleteparams","end");
		args.Add("oncompletetarget",gameObject);
		if(gameObject!=null)
		{
        iTween.MoveTo(gameObject, args);
        // text gets the same absolute local y as this object, not an offset from its own height.
        if(text!=null)iTween.MoveTo(this.text, args);
		}
    }
	void Update () 
	{
		// delay has no default value, so it stays 0 and no jumps happen unless it is set above
		// 0.01.
		if(delay <0.01f||runTick < 0){return;}
		float curTime = Time.time;
		if((curTime - runTick) > delay)
		{
			AnimationItween();
		}
	}
}
