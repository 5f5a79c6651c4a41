using UnityEngine;

public class RandomSize : MonoBehaviour
{
    /// <summary>
    /// Rescales uniformly on each enable, so pooled objects vary in size between uses.
    /// </summary>
    void OnEnable()
    {
        float randomSize = Random.Range(0.6f, 1f);
        this.transform.localScale = new Vector3(randomSize, randomSize, randomSize);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
