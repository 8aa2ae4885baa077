/*
 * Acts on a Player-tagged object in its trigger according to layer. A player on another layer gets
 * accelerateValue added to PlayerCtrl.moveSpeed until it leaves. A player on the same layer is
 * pushed along world x each physics step, with a force that grows the longer it stays.
 */
using UnityEngine;

public class MagneticPlate : MonoBehaviour
{
    public float[] magneticForceValue = new float[2] { 6.6f, 10 };
    public float accelerateValue = 10;

    private PlayerCtrl playerCtrl;
    private Transform thisTransform;
    private Transform playerTransform;

    private Vector3 playerOutToDirNor = Vector3.zero;
    private Vector3 playerOutToDir = Vector3.zero;

    private float stayTimeForce = 1;
    private float pushValue;
    private float accelerateDefaultValue;

    void Start()
    {
        thisTransform = transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerTransform = other.transform;
            playerCtrl = other.gameObject.GetComponent<PlayerCtrl>();
            if (other.gameObject.layer != gameObject.layer)
            {
                accelerateDefaultValue = other.gameObject.GetComponent<PlayerCtrl>().moveSpeed;
                other.gameObject.GetComponent<PlayerCtrl>().moveSpeed += accelerateValue;
            }
            // Reset on each entry, so the push starts again from its base strength.
            stayTimeForce = 1;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player" && other.gameObject.layer == gameObject.layer)
        {
            stayTimeForce += Time.deltaTime * 0.2f;
            // Offset from the player to the plate plus its unit vector, keeping only x; e.g. a
            // plate 2 units along the player's +x gives x = 3.
            playerOutToDirNor = (thisTransform.position - playerTransform.position) + (thisTransform.position - playerTransform.position).normalized;
            playerOutToDirNor.y = 0;
            playerOutToDirNor.z = 0;

            if(!playerCtrl.runState)
            {
                // Base force times stayTimeForce, minus that x distance; running uses the stronger
                // entry. With 6.6, a stay factor of 1 and x = 3, the push is 3.6.
                pushValue = magneticForceValue[0] * stayTimeForce - Mathf.Abs(playerOutToDirNor.x);
            } 
            else
            {
                pushValue = magneticForceValue[1] * stayTimeForce - Mathf.Abs(playerOutToDirNor.x);
            }

            // While the push is positive, the negated value moves the player away from the plate;
            // once the distance term exceeds the force, it pulls the player toward it.
            playerOutToDir = playerOutToDirNor.normalized * Time.fixedDeltaTime * -pushValue;

            playerTransform.Translate(playerOutToDir, Space.World);
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && other.gameObject.layer != gameObject.layer)
        {
            // Restores the one speed saved on entry.
            other.gameObject.GetComponent<PlayerCtrl>().moveSpeed = accelerateDefaultValue;
        }
    }
}
