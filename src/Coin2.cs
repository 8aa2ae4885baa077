/*
 * Drives a coin that idles by bobbing on a curve and spinning. On contact with a Player-tagged
 * collider it plays audio, floats up, resizes by a curve and spins faster, then deactivates after
 * about a second. Clearing defaultStateBool in the pickup coroutine ends the idle loop on its next
 * check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin2 : MonoBehaviour
{
    public float[] axisYInfo = new float[2] { 1, 1 };
    public float[] rotSpeed = new float[3] { 100, 500, 2000 };

    public AnimationCurve axisYAnimCurve;
    public AnimationCurve raiseAnimCurve;
    public AnimationCurve disappearAnimCurve;

    private Transform thisTransform;

    private Vector3 thisPos = Vector3.zero;

    private float defaultAxisYValue;

    private AudioSource thisAudioSource;

    private bool defaultStateBool = false;

    void Start()
    {
        thisTransform = transform;
        defaultAxisYValue = thisTransform.position.y;
        thisAudioSource = GetComponent<AudioSource>();
        StartCoroutine("DefaultState");
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            StartCoroutine("CoinDisappear");
        }
    }

    IEnumerator DefaultState()
    {
        // Each coin gets a random starting yaw, so neighbouring coins spin out of phase.
        thisTransform.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
        defaultStateBool = true;
        while (defaultStateBool)
        {
            thisPos.x = thisTransform.position.x;
            // The curve is evaluated at Time.time scaled by axisYInfo[0], multiplied by
            // axisYInfo[1], then added to the height from Start.
            thisPos.y = defaultAxisYValue + axisYAnimCurve.Evaluate(Time.time * axisYInfo[0]) * axisYInfo[1];
            thisPos.z = thisTransform.position.z;
            thisTransform.position = thisPos;

            thisTransform.Rotate(Vector3.up * Time.deltaTime * rotSpeed[0], Space.World);
            yield return null;
        }
    }

    IEnumerator CoinDisappear()
    {
        defaultStateBool = false;
        thisAudioSource.Play();
        // With the collider off, later trigger entries cannot restart this coroutine.
        GetComponent<BoxCollider>().enabled = false;

        Vector3 highestPos = thisTransform.position;
        Vector3 tempScale = Vector3.zero;
        float defaultAxisYValue = highestPos.y;
        float raiseTimer = 0;

        while (raiseTimer < 1)
        {
            raiseTimer += Time.deltaTime;

            // Scale is uniform and read from disappearAnimCurve at the elapsed time, so a curve
            // that ends at 0 shrinks the coin away.
            tempScale.x = disappearAnimCurve.Evaluate(raiseTimer);
            tempScale.y = tempScale.x;
            tempScale.z = tempScale.x;
            thisTransform.localScale = tempScale;

            highestPos.y = defaultAxisYValue + raiseAnimCurve.Evaluate(raiseTimer);
            thisTransform.position = highestPos;

            thisTransform.Rotate(Vector3.up * Time.deltaTime * rotSpeed[1], Space.World);
            yield return null;
        }

        gameObject.SetActive(false);
    }

}
