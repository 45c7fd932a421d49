/*
 * Spins the object about its z axis by speed degrees each frame, so it spins faster at higher
 * frame rates.
 */
using UnityEngine;

public class RadarConeTest : MonoBehaviour
{

    public float speed = 1.0f;

    void Update()
    {
        transform.Rotate(0.0f, 0.0f, speed);
    }
}
