/*
 * Spins the object around z at 100 degrees per second by accumulating the angle each frame.
 */
using UnityEngine;

public class Round : MonoBehaviour
{
    private float alpha;
    void Start()
    {
        
    }

    void Update()
    {
        alpha += 100f * Time.deltaTime;
        transform.eulerAngles = new Vector3(0, 0, alpha);
    }
}
