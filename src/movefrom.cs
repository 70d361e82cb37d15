/*
 * On Start, moves this object in a straight line to the local position pos with one iTween call.
 * The first true flag decides the duration and the completion callback. iTween calls back by name
 * on this object: ComeFrom swaps this object for other, CarFrom turns effect on, and Runto hides
 * this object.
 */
using UnityEngine;

public class movefrom :MonoBehaviour
{
    public GameObject other;
    public GameObject effect;
    public Vector3 pos;
    /// <summary>
    /// Only the man branch uses this. The other branches take 8, 8, 3, 0.5 and 5 seconds.
    /// </summary>
    public float time;
    public bool car;
    public bool man;
    public bool feiji;
    public bool hongzha;
    public bool huojiandan;
    public bool run;
	// Use this for initialization
	void Start ()
	{        
        // The flags are checked in this order, so if several are true only the first one counts.
        // If none is true, the object does not move.
        if (man)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "time", time, "islocal", true, "oncomplete", "ComeFrom", "oncompleteparams", "end", "oncompletetarget", this.gameObject, "EaseType", "linear"));
        }
        else if (car)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "time", 8f, "islocal", true, "oncomplete", "CarFrom", "oncompleteparams", "end", "oncompletetarget", this.gameObject, "EaseType", "linear"));
        }
        else if (feiji)
        {
            // The feiji and hongzha moves have no oncomplete, so the object just stays at pos.
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "time", 8f, "islocal", true,  "EaseType", "linear"));
        }
        else if (hongzha)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "time", 3f, "islocal", true, "EaseType", "linear"));
        }
        else if (huojiandan)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "time", 0.5f, "islocal", true, "oncomplete", "ComeFrom", "oncompleteparams", "end", "oncompletetarget", this.gameObject, "EaseType", "linear"));
        }
        else if (run)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "time", 5f, "islocal", true, "oncomplete", "Runto", "oncompleteparams", "end", "oncompletetarget", this.gameObject, "EaseType", "linear"));
        }
	}

    void ComeFrom()
    {
        other.SetActive(true);
        // Other is shown before this object is deactivated, so the swap happens in one call.
        this.gameObject.SetActive(false);
       
    }
    void  CarFrom()
    {
        // The car stays active at pos; only effect is turned on.
        effect.SetActive(true);
    }
    void Runto()
    {
        // Hides the runner when it arrives.
        this.gameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update ()
	{
	
	}
}
