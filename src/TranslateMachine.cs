/*
 * Converts a player that touches this machine to the machine's layer. It disables the player's
 * control and physics, glides the player onto a point above the machine, and animates _Translate
 * on three body materials. Then it restores control and plays a particle effect. Layer 12 drives
 * the value from 0 up to 5 and layer 11 from 5 down to 0. The sprite under the player's child 1
 * ends at 8 or 0. The player takes the machine's layer before the branch, so the branch follows
 * the machine's layer.
 */
using System.Collections;
using UnityEngine;

public class TranslateMachine : MonoBehaviour
{
    public float changeColorSpeed = 2.0F;

    private Transform thisTransform;

    private PlayerCtrl playerCtrl;

    private Material[] boyBodyMaterial = new Material[3];

    void Start()
    {
        thisTransform = transform;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player" && collision.gameObject.layer != gameObject.layer)
        {
            StartCoroutine(ChangeColor(collision.gameObject));
        }
    }

    IEnumerator ChangeColor(GameObject player)
    {

        Transform playerTransform = player.transform;
        // The target keeps the machine's x and z but a fixed world height of 1.3.
        Vector3 posOffset = thisTransform.position;
        posOffset.y = 1.3f;

        playerCtrl                        = player.GetComponent<PlayerCtrl>();
        // With activeBool false, PlayerCtrl ignores keys for the whole conversion.
        playerCtrl.activeBool             = false;
        player.GetComponent<Animator>().SetBool("Move", false);

        // Collider off and kinematic body let the lerp place the player without physics pushing
        // back; all three are restored at the end.
        player.GetComponent<BoxCollider>().enabled = false;
        player.GetComponent<Rigidbody>().useGravity = false;
        player.GetComponent<Rigidbody>().isKinematic = true;

        // Matching layers also stop a second collision from restarting the conversion.
        player.layer = gameObject.layer;

        // 修改shader中的_Translate
        boyBodyMaterial[0] = player.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().materials[0];
        // The hierarchy must match exactly: materials 0 and 2 of the mesh at child 0/0/0, plus
        // material 0 of a deeper mesh under it.
        boyBodyMaterial[1] = player.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<SkinnedMeshRenderer>().materials[2];
        boyBodyMaterial[2] = player.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetChild(3).GetComponent<SkinnedMeshRenderer>().materials[0];
        // The lerp factor is 2 times deltaTime, about 3.3% of the gap per frame at 60 fps, and the
        // glide ends within 0.02 units.
        while (Vector3.Distance(playerTransform.position, posOffset) > 0.02f)
        {
            // 將玩家移到機器上方
            playerTransform.position = Vector3.Lerp(playerTransform.position, posOffset, Time.deltaTime * 2);
            yield return 0;
        }

        player.GetComponent<Animator>().SetTrigger("Translate");
        if (player.layer == 12)
        {
            float timer = 0.0F, overTimer = 5.0F;
            // At changeColorSpeed 2 the value reaches 5 in about 2.5 s; any overshoot is clamped
            // to exactly 5 the next frame so the loop ends.
            while (timer != overTimer)
            {
                if (timer < overTimer)
                {
                    timer += Time.deltaTime * changeColorSpeed;
                }
                else
                {
                    timer = overTimer;

                }
                for (var i = 0; i < boyBodyMaterial.Length; ++i)
                {
                    boyBodyMaterial[i].SetFloat("_Translate", timer);
                }
                yield return 0;
            }
            player.transform.GetChild(1).GetComponent<SpriteRenderer>().material.SetFloat("_Translate", 8.0F);
        }
        else if (player.layer == 11)
        {
            float timer = 5.0F, overTimer = 0.0F;
            while (timer != overTimer)
            {
                // Once at or below 0.1 the value snaps to 0, giving the loop an exact end.
                if (timer > 0.1f)
                {
                    timer -= Time.deltaTime * changeColorSpeed;
                }
                else
                {
                    timer = overTimer;

                }
                for (var i = 0; i < boyBodyMaterial.Length; ++i)
                {
                    boyBodyMaterial[i].SetFloat("_Translate", timer);
                }
                yield return 0;
            }
            player.transform.GetChild(1).GetComponent<SpriteRenderer>().material.SetFloat("_Translate", 0.0F);
        }

        // Physics and control return only after the color change has finished.
        player.GetComponent<BoxCollider>().enabled = true;
        player.GetComponent<Rigidbody>().useGravity = true;
        player.GetComponent<Rigidbody>().isKinematic = false;
        playerCtrl.activeBool = true;
        thisTransform.GetChild(0).GetComponent<ParticleSystem>().Play();
    }
}
