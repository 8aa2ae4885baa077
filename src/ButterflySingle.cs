/*
 * Moves a butterfly frame by frame with coroutines, in one of two modes chosen by isFollowPlayer:
 * wandering inside a box around a trigger object, or hovering at random offsets around the player.
 * Each mode counts down a random timer, and when it runs out it picks a new target, speed and
 * animation speed. Between picks it eases position and rotation toward that target. Both loops
 * share targetPos and moveSpeed, and each ends as soon as the flag no longer matches its mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButterflySingle : MonoBehaviour
{
    /// <summary>
    /// Six-entry ranges hold min/max pairs per axis: indices 0/1 for x, 2/3 for y and 4/5 for z.
    /// Two-entry ranges are a single min/max pair.
    /// </summary>
    public float[] moveAreaRange = new float[6];        // 移动区域范围x y z
    public float[] moveDistanceRange = new float[6];    // 移动距离范围 x y z
    public float[] moveSpeedRange = new float[2];       // 移动速度范围
    public float[] autoFlyTimerRange = new float[2];    // 自由飞行时间范围
    public float[] followPlayerDistanceRange = new float[6];// 跟随玩家距离范围
    public float[] followPlayerSpeedRange = new float[2];   // 跟随玩家速度范围
    public float[] followPlayerTimerRange = new float[2];   // 跟随玩家时间范围
    public float[] thisAnimatorSpeed = new float[2];        // 自身动画速度

    public float lookRotSpeed = 5;                          // 转向速度
    private Vector3 targetPos = Vector3.zero;
    private Quaternion lookRot = Quaternion.identity;
    [HideInInspector]
    public bool isFollowPlayer = false;

    public GameObject player;                               // 玩家

    private Transform thisTransform;                        // 自身
    private Transform triggerTransform;                     // 触发器
    private Transform playerTransform;                      // 玩家

    private Animator thisAnimator;                          // 动画机

    /// <summary>
    /// Starts at 0, so the Lerp factor is 0 and the butterfly stays put until the first timer
    /// expires and a speed is drawn.
    /// </summary>
    private float moveSpeed = 0;                            // 移动速度


    void Start()
    {
        thisTransform = transform;
        // The trigger is the first child of this object's parent, so the hierarchy must put it
        // there; its position is the centre of the wander box.
        triggerTransform = thisTransform.parent.GetChild(0);
        playerTransform = player.transform;
        thisAnimator = GetComponent<Animator>();
        StartCoroutine("ButterflyMoveAuto");
    }

    /// <summary>
    /// 蝴蝶自由飞行方式
    /// </summary>
    /// <returns></returns>
    IEnumerator ButterflyMoveAuto()
    {
        float autoFlyTimer = Random.Range(autoFlyTimerRange[0], autoFlyTimerRange[1]);  // 自由飞行可计算时间
        while (!isFollowPlayer)
        {
            if (autoFlyTimer > 0)
            {
                autoFlyTimer -= Time.deltaTime;
            }
            else
            {
                // New x is the current x plus a random step, clamped to the trigger's x plus
                // moveAreaRange[0..1]; e.g. x 3 plus a step of 1.5, with the trigger at 0 and an
                // area of -4..4, gives 4.
                targetPos.x = Mathf.Clamp(thisTransform.position.x + Random.Range(moveDistanceRange[0], moveDistanceRange[1]), triggerTransform.position.x + moveAreaRange[0], triggerTransform.position.x + moveAreaRange[1]);
                targetPos.y = Mathf.Clamp(thisTransform.position.y + Random.Range(moveDistanceRange[2], moveDistanceRange[3]), triggerTransform.position.y + moveAreaRange[2], triggerTransform.position.y + moveAreaRange[3]);
                targetPos.z = Mathf.Clamp(thisTransform.position.z + Random.Range(moveDistanceRange[4], moveDistanceRange[5]), triggerTransform.position.z + moveAreaRange[4], triggerTransform.position.z + moveAreaRange[5]);
                autoFlyTimer = Random.Range(autoFlyTimerRange[0], autoFlyTimerRange[1]);
                moveSpeed = Random.Range(moveSpeedRange[0], moveSpeedRange[1]);
                thisAnimator.speed = Random.Range(thisAnimatorSpeed[0], thisAnimatorSpeed[1]);
            }
            // 直接移动到目标位置
            thisTransform.position = Vector3.Lerp(thisTransform.position, targetPos, Time.deltaTime * moveSpeed);
            // 左右面朝向
            lookRot = Quaternion.LookRotation(thisTransform.position - targetPos, Vector3.up);
            thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, lookRot, Time.deltaTime * lookRotSpeed);
            yield return null;
        }
    }

    /// <summary>
    /// 跟随玩家
    /// </summary>
    /// <returns></returns>
    IEnumerator ButterflyMoveFollow()
    {
        // This loop ends as soon as isFollowPlayer is cleared; ButterflyTrigger then restarts the
        // wander loop.
        float followPlayerTimer = Random.Range(followPlayerTimerRange[0], followPlayerTimerRange[1]);  // 跟随玩家可计算时间
        while (isFollowPlayer)
        {
            if (followPlayerTimer > 0)
            {
                followPlayerTimer -= Time.deltaTime;
            }
            else
            {
                // Offsets are added to the player's position with no clamping, so the target
                // follows wherever the player is when the timer expires.
                targetPos.x = playerTransform.position.x + Random.Range(followPlayerDistanceRange[0], followPlayerDistanceRange[1]);
                targetPos.y = playerTransform.position.y + Random.Range(followPlayerDistanceRange[2], followPlayerDistanceRange[3]);
                targetPos.z = playerTransform.position.z + Random.Range(followPlayerDistanceRange[4], followPlayerDistanceRange[5]);
                followPlayerTimer = Random.Range(followPlayerTimerRange[0], followPlayerTimerRange[1]);
                moveSpeed = Random.Range(followPlayerSpeedRange[0], followPlayerSpeedRange[1]);
                thisAnimator.speed = Random.Range(thisAnimatorSpeed[0], thisAnimatorSpeed[1]);
            }
            // 直接移动到目标位置
            thisTransform.position = Vector3.Lerp(thisTransform.position, targetPos, Time.deltaTime * moveSpeed);
            // 左右面朝向
            lookRot = Quaternion.LookRotation(thisTransform.position - targetPos, Vector3.up);
            thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, lookRot, Time.deltaTime * lookRotSpeed);
            yield return null;
        }
    }
}
