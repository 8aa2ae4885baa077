/*
 * Floats an object around its starting position by sampling one animation curve per axis against
 * Time.time, scaled by moveSpeed and moveArea.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public AnimationCurve[] animationCurve = new AnimationCurve[3];
    public float[] moveSpeed = new float[3];
    public float[] moveArea = new float[3];

    private Transform thisTransform;

    private Vector3 defaultPos = Vector3.zero;
    private Vector3 thisPos = Vector3.zero;

    void Start()
    {
        thisTransform = transform;
        defaultPos = thisTransform.position;
    }

    private void Update()
    {
        thisPos.x = animationCurve[0].Evaluate(Time.time * moveSpeed[0]) * moveArea[0];
        thisPos.y = animationCurve[1].Evaluate(Time.time * moveSpeed[1]) * moveArea[1];
        thisPos.z = animationCurve[2].Evaluate(Time.time * moveSpeed[2]) * moveArea[2];
        // The offset is recomputed from scratch each frame rather than accumulated, so the path
        // never drifts away from defaultPos.
        thisTransform.position = defaultPos + thisPos;
    }
}
