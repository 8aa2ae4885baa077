/*
 * On a physical collision with a Player-tagged object, passes the revive point and animation name
 * to that object's PlayerCtrl.PlayerDead.
 */
using UnityEngine;

public class DeadTrigger : MonoBehaviour
{
    public Transform revivePointTransform;
    public string animName;

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<PlayerCtrl>().PlayerDead(revivePointTransform, animName);
        }
    }
}
