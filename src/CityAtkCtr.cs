using UnityEngine;
using System.Collections;

/// <summary>
/// On the Resources prefab "CityAtk": the newbie "city attacked" sequence. It plays for fTime
/// seconds and then hands back to the guide.
/// </summary>
public class CityAtkCtr : MonoBehaviour
{
    public float fTime = 5f;

    public IEnumerator Begnin(Vector3 vCameraPos, NoviceGuideCtr guide)
    {
        gameObject.SetActive(true);
        yield return new WaitForSeconds(fTime);
        guide.EndCityAnima();
    }
}
