using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The "!" that pops over a role for a moment (MapManager.GetExcalmatoryMark).
/// </summary>
public class ExcalmatoryMark : MonoBehaviour
{
    public float showSeconds = 0.5f;

    public void Play(RoleBase role, Action finished = null)
    {
        StartCoroutine(Show(role, finished));
    }

    IEnumerator Show(RoleBase role, Action finished)
    {
        transform.position = role.transform.position + new Vector3(0f, 1f, 0f);
        yield return new WaitForSeconds(showSeconds);
        if (finished != null)
        {
            finished();
        }
    }
}
