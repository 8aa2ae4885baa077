/*
 * Animates a pickup coin that bobs and spins in place until a Player-tagged collider enters its
 * trigger. On pickup it plays a sound, then rises, scales by a curve and spins faster for about
 * one second before deactivating itself. The two coroutines hand over through defaultStateBool,
 * which the pickup clears to end the idle loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    public float[] axisYInfo = new float[2] { 1,1};
    public float[] rotSpeed = new float[2] { 100, 3000};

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
        if(other.gameObject.tag == "Player")
        {
            StartCoroutine("CoinDisappear");
        }
    }

    IEnumerator DefaultState()
    {
        thisTransform.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
        defaultStateBool = true;
        while(defaultStateBool)
        {
            thisPos.x = thisTransform.position.x;
            // Height is absolute from the y captured in Start, so the bob stays centred;
            // axisYInfo[0] sets the curve's playback rate and axisYInfo[1] its amplitude.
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
        // Disabling the collider keeps further trigger entries from starting the pickup again.
        GetComponent<BoxCollider>().enabled = false;

        Vector3 highestPos = thisTransform.position;
        Vector3 tempScale = Vector3.zero;
        // This local shadows the field and holds the height at pickup, so the rise starts where
        // the bob left the coin.
        float defaultAxisYValue = highestPos.y;
        float raiseTimer = 0;

        // raiseTimer runs in seconds from 0 to just past 1, so both curves are read over their 0–1
        // range.
        while(raiseTimer < 1)
        {
            raiseTimer += Time.deltaTime;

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
