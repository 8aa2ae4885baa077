/*
 * Keeps the camera at its starting offset from the target, each frame closing a deltaTime *
 * followSpeed share of the remaining gap.
 */
using UnityEngine;

public class MainCam : MonoBehaviour
{
    public Transform targetTransform;
    public float followSpeed = 2;

    private Vector3 playerPosOffset = Vector3.zero;
    private Transform thisTransform;

    void Start()
    {
        thisTransform = transform;
        playerPosOffset = thisTransform.position - targetTransform.position;
    }

    void Update()
    {
        thisTransform.position = Vector3.Lerp(thisTransform.position, targetTransform.position + playerPosOffset,  Time.deltaTime * followSpeed);
    }
}
