/*
 * An empty component with no behaviour on start or each frame.
 */
using UnityEngine;

public class SimpleCos : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
