/*
 * Pulls a Box-tagged object into this hole once it comes within offsetDistance. The box is frozen,
 * parented to the hole and eased into place, then its lights are cleared and its inner part is
 * raised. Finally it becomes a trigger with its Switch component enabled. boxTransform tracks the
 * box currently in range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hole : MonoBehaviour
{
    public float offsetDistance = 2;
    public float offsetSpeed = 5;

    private Transform thisTransform;
    private Transform innerTransform;
    public Transform boxTransform;

    void Start()
    {
        thisTransform = transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Box")
        {
            boxTransform = other.transform;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Requiring the box collider to be enabled prevents a second start, because the coroutine
        // disables it before its first yield.
        if (other.gameObject.tag == "Box"
            && Vector3.Distance(thisTransform.position, other.transform.position) < offsetDistance
            && other.gameObject.GetComponent<BoxCollider>().enabled)
        {
            boxTransform = other.transform;
            StartCoroutine(BoxIntoHole(other.gameObject));
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Box")
        {
            boxTransform = null;
        }
    }

    IEnumerator BoxIntoHole(GameObject boxObject)
    {
        GetComponent<BoxCollider>().enabled = false;
        boxObject.GetComponent<BoxCollider>().enabled = false;
        boxObject.GetComponent<Rigidbody>().useGravity = false;
        boxObject.GetComponent<Rigidbody>().isKinematic = true;
        // After parenting, localPosition is relative to the hole, so a target of zero means the
        // hole's centre.
        boxObject.transform.parent = thisTransform;

        Vector3 boxTargetPos = Vector3.zero;
        // Ends when the box is within 0.02 units and 0.02 degrees of the hole's pose, or early if
        // OnTriggerExit clears boxTransform.
        while (boxTransform != null
            && (Vector3.Distance(boxTransform.localPosition, boxTargetPos) > 0.02f
            || Quaternion.Angle(boxTransform.rotation, thisTransform.rotation) > 0.02f))
        {
            boxTransform.localPosition = Vector3.Lerp(boxTransform.localPosition, boxTargetPos, Time.deltaTime * offsetSpeed);
            boxTransform.rotation = Quaternion.Slerp(boxTransform.rotation, thisTransform.rotation, Time.deltaTime * offsetSpeed);

            yield return null;
        }

        // Reading material gives each renderer its own copy, so _Light is cleared only on this
        // box's first two children.
        boxObject.transform.GetChild(0).GetComponent<MeshRenderer>().material.SetFloat("_Light", 0);
        boxObject.transform.GetChild(1).GetComponent<MeshRenderer>().material.SetFloat("_Light", 0);
        
        Vector3 innerTargetPos = new Vector3(0, 0.2f, 0);
        innerTransform = boxObject.transform.GetChild(0);
        while (Vector3.Distance(innerTransform.localPosition, innerTargetPos) > 0.02f)
        {
            // Uses plain deltaTime as the factor, i.e. speed 1, independent of offsetSpeed.
            innerTransform.localPosition = Vector3.Lerp(innerTransform.localPosition, innerTargetPos, Time.deltaTime);
            yield return null;
        }

        boxObject.GetComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        boxObject.GetComponent<BoxCollider>().isTrigger = true;
        boxObject.GetComponent<BoxCollider>().enabled = true;
        boxObject.GetComponent<Switch>().enabled = true;
    }
}
