/*
 * Scrolls the main texture every frame. The offsets accumulate SpeedX and SpeedY per second times
 * Direction, so Direction 0 stops the scroll and -1 reverses it.
 */
using UnityEngine;

public class UVAnimtion : MonoBehaviour
{
    public float SpeedX;
    public float SpeedY;
    public float Direction;

    Material material;
    float deltX;
    float deltY;
    
    void Start()
    {
        // Renderer.material gives this renderer its own material instance, so other objects are
        // not scrolled.
        material = GetComponent<Renderer>().material;
    }
    void Update()
    {
        if(material)
        {
            deltX += SpeedX * Time.deltaTime * Direction;
            deltY += SpeedY * Time.deltaTime * Direction;
           material.SetTextureOffset ("_MainTex",new Vector2(deltX,deltY));
        }
    }
}
