/*
 * Returns its pooled object to the pool of type _type once time seconds have passed after each
 * activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoHidePool : MonoBehaviour
{
    public PoolType _type;
    public float time;

    void Start()
    {
        
    }
    private void OnEnable()
    {
        // Starting the timer here rather than in Start rearms it every time the pool reactivates
        // the object.
        StartCoroutine(delayHide());
    }
    void Update()
    {
        
    }
    IEnumerator delayHide()
    {
        yield return new WaitForSeconds(time);
        PoolSpawn.Instance.DeSpawn(_type, gameObject);
    }
}
