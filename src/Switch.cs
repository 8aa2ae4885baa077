/*
 * Recolors a switch and its linked plate when a Player-tagged object on a different layer enters
 * the trigger. It takes that player's layer and animates the float _Translate on two child
 * materials and on the plate's first two materials. Layer 11 drives the values down to 0; layer 12
 * drives them up to 1.5 for the switch and 12 for the plate. Other layers change nothing. Once the
 * switch shares the player's layer, that player entering again starts nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Switch : MonoBehaviour
{
    public GameObject plateGameObject;

    /// <summary>
    /// Index 0 is the switch's rate and index 1 the plate's.
    /// </summary>
    public float[] changeColorSpeed = { 1F, 5F };

    private List<Material> thisMaterials = new List<Material>();

    private List<Material> plateMaterials = new List<Material>();

    void Start()
    {
        thisMaterials.Add(transform.GetChild(0).GetComponent<MeshRenderer>().material);
        thisMaterials.Add(transform.GetChild(1).GetComponent<MeshRenderer>().material);
        // The plate's renderer must have at least two materials.
        plateMaterials.Add(plateGameObject.GetComponent<MeshRenderer>().materials[0]);
        plateMaterials.Add(plateGameObject.GetComponent<MeshRenderer>().materials[1]);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" && other.gameObject.layer != gameObject.layer)
        {
            StartCoroutine(ChangePlateColor(other.gameObject));
        }
    }

    IEnumerator ChangePlateColor(GameObject player)
    {
        if (player.layer == 11)
        {
            gameObject.layer = 11;
            plateGameObject.layer = 11;
            float switchTimer = 1.5F, plateTimer = 12F, overTimer = 0.0F;
            // The loop ends only when both timers equal 0 exactly, which works because each snaps
            // to 0 once it is at or below 0.2. With default speeds the switch takes about 1.3 s
            // and the plate about 2.4 s.
            while (switchTimer != overTimer || plateTimer != overTimer)
            {
                if (switchTimer > 0.2F)
                {
                    switchTimer -= Time.deltaTime * changeColorSpeed[0];
                }
                else
                {
                    switchTimer = overTimer;
                }
                if (plateTimer > 0.2F)
                {
                    plateTimer -= Time.deltaTime * changeColorSpeed[1];
                }
                else
                {
                    plateTimer = overTimer;
                }
                for (int i = 0; i < thisMaterials.Count; i++)
                {
                    thisMaterials[i].SetFloat("_Translate", switchTimer);
                }
                for (int i = 0; i < plateMaterials.Count; i++)
                {
                    plateMaterials[i].SetFloat("_Translate", plateTimer);
                }
                yield return 0;
            }
        }
        else if (player.layer == 12)
        {
            gameObject.layer = 12;
            plateGameObject.layer = 12;
            float switchTimer = 0.0F, plateTimer = 0.0F, switchOverTimer = 1.5F, plateOverTimer = 12F;
            // Counting up, a timer that meets or passes its end is clamped to it on the next
            // frame, which is what makes the equality test end the loop. The plate reaches 12 at 5
            // per second in about 2.4 s.
            while (switchTimer != switchOverTimer || plateTimer != plateOverTimer)
            {
                if (switchTimer < switchOverTimer)
                {
                    switchTimer += Time.deltaTime * changeColorSpeed[0];
                }
                else
                {
                    switchTimer = switchOverTimer;
                }
                if (plateTimer < plateOverTimer)
                {
                    plateTimer += Time.deltaTime * changeColorSpeed[1];
                }
                else
                {
                    plateTimer = plateOverTimer;
                }
                for (int i = 0; i < thisMaterials.Count; i++)
                {
                    thisMaterials[i].SetFloat("_Translate", switchTimer);
                }
                for (int i = 0; i < plateMaterials.Count; i++)
                {
                    plateMaterials[i].SetFloat("_Translate", plateTimer);
                }
                yield return 0;
            }
        }
    }
}
