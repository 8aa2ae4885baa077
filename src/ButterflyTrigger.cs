using UnityEngine;

/// <summary>
/// The first child of the butterflies' parent: while the player is inside its trigger, every
/// ButterflySingle under the same parent follows the player, and wanders again once it leaves.
/// </summary>
public class ButterflyTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            SetFollow(true, "ButterflyMoveFollow");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            SetFollow(false, "ButterflyMoveAuto");
        }
    }

    void SetFollow(bool isFollowPlayer, string loopName)
    {
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            ButterflySingle butterfly = transform.parent.GetChild(i).GetComponent<ButterflySingle>();
            if (butterfly != null)
            {
                butterfly.isFollowPlayer = isFollowPlayer;
                butterfly.StartCoroutine(loopName);
            }
        }
    }
}
