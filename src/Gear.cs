/*
 * Spins the object continuously about its local z axis at rotSpeed degrees per second, independent
 * of frame rate.
 */
using UnityEngine;

public class Gear : MonoBehaviour
{
    public float rotSpeed = 1;
    private Vector3 rotDir = Vector3.zero;

    private Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
        rotDir = new Vector3(0, 0, 1);
    }

    void Update()
    {
        thisTransform.Rotate(rotDir * rotSpeed * Time.deltaTime);
    }
}
