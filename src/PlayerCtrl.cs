/*
 * Drives a player character: each frame Update reads keys to jump, move and turn it, and casts a
 * ray from a child point to pick the Box-tagged object it faces. On the force key it starts a
 * coroutine that pulls or pushes that box. RaycastInfo keeps the current target in
 * applyForceObject[0] and sets partnerTransform, which the force coroutines then read. PlayerDead
 * runs a death-and-revive sequence: it sets isDead to block input, hides the model, shakes the
 * camera and moves the character to the revive point. It clears isDead only after OnCollisionEnter
 * reports ground again.
 */
using System.Collections;
using UnityEngine;

public class PlayerCtrl : MonoBehaviour
{
    public MainCam mainCam;

    public AnimationCurve magneticAnimCurve;

    /// <summary>
    /// Indexes 0 to 3 move forward, back, left and right in world space and index 4 is the force
    /// key, so the array needs at least five entries.
    /// </summary>
    public KeyCode[] keyCodes;

    /// <summary>
    /// Index 0 plays only while running, 1 on death, 2 on respawn and 3 on revive, so at least four
    /// systems are needed.
    /// </summary>
    public ParticleSystem[] thisParticleSystem;

    /// <summary>
    /// Slot 0 is the box the ray targets now and slot 1 the box last highlighted, so a change of
    /// target can switch the old highlight off.
    /// </summary>
    private GameObject[] applyForceObject = new GameObject[2];

    /// <summary>
    /// Tracks whether particle system 0 is playing, so Play and Stop are only called when that
    /// changes.
    /// </summary>
    [HideInInspector] public bool runState;

    private Transform thisTransform,
                      partnerTransform,
                      rayPointTransform,
                      boxTargetTransform;

    private Animator thisAnimator;

    private Ray boxRay;

    private RaycastHit boxRaycastHit;

    private BoxCollider partnerBoxCollider;

    public bool activeBool = true,
                grassBool = true,
                waterBool = true,
                isDead;

    public float frequency = 1.0F,
                 moveSpeed = 10.0F,
                 jumpSpeed = 500.0F,
                 rotateSpeed = 20.0F;

    // 磁力相斥或相吸的速度 
    public float[] magneticSpeed = new float[2];

    // 玩家與物體的慣性速度
    public float inertiaSpeed = 1.0F;

    // 玩家力敷予物體身上的有效距離最短及最長
    public float[] partnerPos2ThisPosMinMax = { 2, 50 };

    // 慣性所使物體與玩家的極大差距 
    public float inertiaPosMax = 2f,
                 // 磁力相斥的預設距離
                 repulsiveForceValue = 20f,
                 // 玩家觀察到物體的有效視野 
                 raylineDistance = 500.0F;

    /// <summary>
    /// Index 0 scales the pull lerp rate and index 1 the push lerp rate.
    /// </summary>
    public float[] forceValue = { 2.0F, 1.0F };

    /// <summary>
    /// Random offset into the Perlin noise, picked once in Start so each instance shakes the camera
    /// differently.
    /// </summary>
    private float seed = 0.0F;

    /// <summary>
    /// Cleared on jump and on death, and set again only by touching a Ground-tagged object; the
    /// revive sequence waits on it.
    /// </summary>
    public bool onGround = true;

    void Start()
    {
        thisTransform   =  transform;
        thisAnimator    =  GetComponent<Animator>();
        // Relies on the child order: child 2 is the ray origin and child 3 the point boxes are
        // pulled toward.
        rayPointTransform = thisTransform.GetChild(2);
        boxTargetTransform = thisTransform.GetChild(3);

        seed = Random.value;
    }

    void Update()
    {
        if (activeBool && !isDead)
        {
            // 角色跳躍以及移動
            if (Input.GetKeyDown(KeyCode.Space) && onGround)
            {
                onGround = false;
                // Physics.gravity is scene-wide, so switching to -10 on a jump and back to -5 on
                // landing changes gravity for every rigidbody.
                Physics.gravity = new Vector3(0, -10f, 0);
                GetComponent<Rigidbody>().AddForce(Vector3.up * jumpSpeed);
                thisAnimator.SetTrigger("Jump");
            }
            else
            {
                // Movement runs only on frames without a new jump, so the jump frame does no
                // translation.
                PlayerMove();
            }

            // 玩家正在瞄準物體
            if (applyForceObject[0] != null)
            {
                // The force starts only on the frame the key goes down, with the box strictly
                // between 2 and 50 units away by default and its collider enabled. Because
                // RaycastInfo runs after this block, the target used is the one picked on the
                // previous frame.
                if (Input.GetKeyDown(keyCodes[4]) &&
                    Vector3.Distance(thisTransform.position, partnerTransform.position) > partnerPos2ThisPosMinMax[0] &&
                    Vector3.Distance(thisTransform.position, partnerTransform.position) < partnerPos2ThisPosMinMax[1] &&
                    partnerBoxCollider.enabled)
                {
                    // A box on a different layer from the player is pulled and one on the same
                    // layer is pushed.
                    if (applyForceObject[0].layer != thisTransform.gameObject.layer)
                    {
                        StartCoroutine("UseAttractiveForce");
                    }
                    else
                    {
                        StartCoroutine("UseRepulsiveForce");
                    }
                }
            }
        }
        // Targeting keeps updating even while the player is inactive or dead.
        RaycastInfo();
    }

    void PlayerMove()
    {
        // Forward/back and left/right are each exclusive pairs, but one key from each pair can act
        // together. A diagonal then runs two MoveInfo calls, and the left/right rotation target is
        // applied last.
        if (Input.GetKey(keyCodes[0]))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                // Shift doubles the direction vector, so with moveSpeed 10 the character runs at
                // 20 units per second.
                MoveInfo(Vector3.forward * 2, 0, "Run", "Move", true);
            }
            else
            {
                MoveInfo(Vector3.forward, 0, "Move", "Run", false);
            }
        }
        else if (Input.GetKey(keyCodes[1]))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                MoveInfo(Vector3.back * 2, 180, "Run", "Move", true);
            }
            else
            {
                MoveInfo(Vector3.back, 180, "Move", "Run", false);
            }
        }
        if (Input.GetKey(keyCodes[2]))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                MoveInfo(Vector3.left * 2, 270, "Run", "Move", true);
            }
            else
            {
                MoveInfo(Vector3.left, 270, "Move", "Run", false);
            }
        }
        else if (Input.GetKey(keyCodes[3]))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                MoveInfo(Vector3.right * 2, 90, "Run", "Move", true);
            }
            else
            {
                MoveInfo(Vector3.right, 90, "Move", "Run", false);
            }
        }

        // 無行動
        if (Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0)
        {
            // Idle is judged from the Horizontal and Vertical input axes rather than keyCodes;
            // when both read zero, the Move and Run flags and runState are cleared.
            thisAnimator.SetBool("Move", false);
            thisAnimator.SetBool("Run", false);
            runState = false;

            // 待機時粒子靜止
            thisParticleSystem[0].Stop();
        }
    }

    void MoveInfo(Vector3 moveDir, float moveRot, string animName1, string animName2, bool runParticle)
    {
        thisTransform.Translate(moveDir * moveSpeed * Time.deltaTime, Space.World);
        // Slerp clamps its factor: with rotateSpeed 20 at 60 fps it closes about a third of the
        // remaining angle each frame, and at 20 fps or less it snaps at once.
        thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, Quaternion.Euler(0, moveRot, 0), rotateSpeed * Time.deltaTime);
        // Setting one flag true and the other false keeps Move and Run from both being on.
        thisAnimator.SetBool(animName1, true);
        thisAnimator.SetBool(animName2, false);

        // Only a change of state calls the particle system; pressing Shift while walking flips
        // runState to true and plays once.
        if (runParticle && !runState)
        {
            runState = true;
            thisParticleSystem[0].Play();
        }
        if (!runParticle && runState)
        {
            runState = false;
            thisParticleSystem[0].Stop();
        }
    }

    void RaycastInfo()
    {
        // 打出射線
        boxRay.origin = rayPointTransform.position;
        boxRay.direction = rayPointTransform.forward;

        if (Physics.Raycast(boxRay, out boxRaycastHit, raylineDistance))
        {
            // Hits on anything not tagged Box, or no hit at all, leave the previous target in
            // place.
            if (boxRaycastHit.transform.gameObject.tag == "Box")
            {
                // Looking at the same box again skips the material updates.
                if (applyForceObject[0] != boxRaycastHit.collider.gameObject)
                {
                    applyForceObject[0] = boxRaycastHit.collider.gameObject;
                    partnerTransform = applyForceObject[0].transform;
                    partnerBoxCollider = partnerTransform.gameObject.GetComponent<BoxCollider>();

                    // 起始特效
                    applyForceObject[0].transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetFloat("_Light", 0.3f);
                    applyForceObject[0].transform.GetChild(1).GetComponent<MeshRenderer>().materials[0].SetFloat("_Light", 0.3f);

                    // Slot 1 still holds the previous target here, so its _Light is reset to 0
                    // before slot 1 takes the new box; on the first box seen slot 1 is null and
                    // nothing is reset.
                    if (applyForceObject[1] != null)
                    {
                        applyForceObject[1].transform.GetChild(0).GetComponent<MeshRenderer>().materials[0].SetFloat("_Light", 0);
                        applyForceObject[1].transform.GetChild(1).GetComponent<MeshRenderer>().materials[0].SetFloat("_Light", 0);
                    }
                    applyForceObject[1] = boxRaycastHit.collider.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// While the key is held, the box lerps toward boxTargetTransform at deltaTime times
    /// forceValue[0], about 3.3% of the gap per frame at 60 fps with 2. It stops moving once it is
    /// within 2 units of that point.
    /// </summary>
    IEnumerator UseAttractiveForce()
    {
        // 玩家在移動物體(按下B)
        while (Input.GetKey(keyCodes[4]))
        {
            if (Vector3.Distance(boxTargetTransform.position, partnerTransform.position) > partnerPos2ThisPosMinMax[0] &&
                Vector3.Distance(boxTargetTransform.position, partnerTransform.position) < partnerPos2ThisPosMinMax[1])
            {
                partnerTransform.position = Vector3.Lerp(partnerTransform.position, boxTargetTransform.position, Time.deltaTime * forceValue[0]);
            }
            yield return null;
        }
    }

    /// <summary>
    /// The goal is fixed once, 20 units from the target point in the box's direction. With the
    /// target at the origin and the box at (0,0,5), the goal is (0,0,20). Pushing halts once the
    /// box is 50 or more units from the target point.
    /// </summary>
    IEnumerator UseRepulsiveForce()
    {
        // 反方向逃離BOX
        Vector3 repulsiveForcePos = boxTargetTransform.position - (boxTargetTransform.position - partnerTransform.position).normalized * repulsiveForceValue;

        // 玩家在移動物體(按下B)
        while (Input.GetKey(keyCodes[4]))
        {
            if (Vector3.Distance(boxTargetTransform.position, partnerTransform.position) > partnerPos2ThisPosMinMax[0] &&
                Vector3.Distance(boxTargetTransform.position, partnerTransform.position) < partnerPos2ThisPosMinMax[1])
            {
                partnerTransform.position = Vector3.Lerp(partnerTransform.position, repulsiveForcePos, Time.deltaTime * forceValue[1]);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Any Ground contact counts, including while dead, which is what releases the revive wait.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            onGround = true;
            Physics.gravity = new Vector3(0, -5f, 0);
        }
    }

    public void PlayerDead(Transform revivePointTransform, string animName)
    {
        StartCoroutine(DeadStateCtrl(revivePointTransform, animName));
    }

    /// <summary>
    /// Environment particles are hidden first and restored at the end under the same waterBool and
    /// grassBool checks.
    /// </summary>
    IEnumerator DeadStateCtrl(Transform revivePointTransform, string animName)
    {
        if (waterBool)
        {
            GetComponent<EnvParticleSystem>().waterParticleSystem.gameObject.SetActive(false);
        }
        if (grassBool)
        {
            GetComponent<EnvParticleSystem>().grassParticleSystem.gameObject.SetActive(false);
        }

        isDead = true;
        onGround = false;

        // An empty name skips the death animation and goes straight to the effects.
        if (animName != "")
        {
            thisAnimator.SetTrigger(animName);
            // The one-second wait gives the animator time to enter the triggered state before
            // layer 0 is polled until it leaves it.
            yield return new WaitForSeconds(1f);

            while (thisAnimator.GetCurrentAnimatorStateInfo(0).IsName(animName))
            {
                yield return 0;
            }
        }
        thisParticleSystem[1].Play(); // 角色死亡粒子特效

        // 玩家模型關閉
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        // The model mesh and child 3 are hidden here. The mesh returns at revive, but child 3 only
        // returns after landing.
        transform.GetChild(3).gameObject.SetActive(false);

        // 相機晃動
        Vector3 defaultPos = mainCam.transform.position;
        // The amplitude starts at 2 and falls by 2 per second, so the shake lasts about one
        // second. Each axis samples noise at seed, seed+1 and seed+2, so the axes move
        // differently.
        float perlinNoiseArea = 2;
        while (perlinNoiseArea > 0)
        {
            perlinNoiseArea -= Time.deltaTime * 2f;
            mainCam.transform.position = new Vector3(
                defaultPos.x + Mathf.PerlinNoise(seed, Time.time * frequency) * perlinNoiseArea,
                defaultPos.y + Mathf.PerlinNoise(seed + 1.0F, Time.time * frequency) * perlinNoiseArea,
                defaultPos.z + Mathf.PerlinNoise(seed + 2.0F, Time.time * frequency) * perlinNoiseArea);
            yield return 0;
        }

        // 相機拉遠離角色
        yield return new WaitForSeconds(1.0F);
        // The camera's target is pointed at the revive point for one second, then back to the
        // player.
        mainCam.targetTransform = revivePointTransform;

        yield return new WaitForSeconds(1.0F);
        mainCam.targetTransform = thisTransform;

        // 玩家模型開啟
        thisParticleSystem[3].Play(); // 角色復活粒子特效
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        thisAnimator.SetTrigger("Revive");

        // 讓角色移動到復活點上
        thisTransform.position = revivePointTransform.position;
        // The character is teleported, and isDead stays true until a Ground collision sets
        // onGround, so input stays blocked during the fall.
        while (!onGround)
        {
            yield return 0;
        }
        isDead = false;

        thisParticleSystem[2].Play(); // 角色出生玩家粒子特效
        transform.GetChild(3).gameObject.SetActive(true);

        if (waterBool)
        {
            GetComponent<EnvParticleSystem>().waterParticleSystem.gameObject.SetActive(true);
        }
        if (grassBool)
        {
            GetComponent<EnvParticleSystem>().grassParticleSystem.gameObject.SetActive(true);
        }
    }
}
