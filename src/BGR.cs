/*
 * Scrolls the renderer's main texture horizontally by 0.1 per second of game time.
 */
using UnityEngine;

public class BGR : MonoBehaviour
{
    private MeshRenderer meshRenderer;
    void Start()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Update()
    {
        float offSet = Time.time * 0.1f;
        meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(offSet, 0));
    }
}
