/*
 * Plays the level through held keys and frame counts, then checks the scene that results. xUnit
 * makes a new Jobs for each fact, so the constructor rebuilds the level before every test. Place
 * puts the player at a spot and runs one frame, Hold keeps a key down for a count of frames, and
 * Step runs frames with no new input. Objects are looked up by name each time, and the composite
 * helpers chain these calls in the order a later job relies on, as PullBoxIntoHole before
 * StepOnSwitch.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of shared/LEVEL.md, each played on a fresh level as a user would.
/// </summary>
public class Jobs
{
    /// <summary>
    /// Runs before each fact, since xUnit creates a new instance for every one.
    /// </summary>
    public Jobs()
    {
        Level.Build();
    }

    private static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// The stub's Find also returns inactive objects, which the checks on hidden objects such as
    /// Body and DeadFx need.
    /// </summary>
    private static GameObject Find(string name) => GameObject.Find(name);

    private static Transform Player => Find("Player").transform;

    private static PlayerCtrl Ctrl => Find("Player").GetComponent<PlayerCtrl>();

    /// <summary>
    /// Reads _Translate from one material of the object's Renderer; material is the index into
    /// materials, 0 by default, and SwitchPlate is also read at index 1.
    /// </summary>
    private static float Translate(string name, int material = 0) => Find(name).GetComponent<Renderer>().materials[material].GetFloat("_Translate");

    /// <summary>
    /// Reads _Light from the mesh of the box's first child, so it depends on that child being the
    /// first one added.
    /// </summary>
    private static float Light(string box) => Find(box).transform.GetChild(0).GetComponent<MeshRenderer>().material.GetFloat("_Light");

    /// <summary>
    /// Puts the player at a job's spot, turned to face the given angle about y.
    /// </summary>
    private static void Place(float x, float z, float facing)
    {
        Player.position = new Vector3(x, 0, z);
        // Euler(0, facing, 0) turns forward about y: 0 faces +z, 90 faces +x, 180 faces -z and 270
        // faces -x.
        Player.rotation = Quaternion.Euler(0, facing, 0);
        Step(1);
    }

    private static void Hold(KeyCode key, int frames)
    {
        Input.Press(key);
        Step(frames);
        // The key is down for exactly that many frames and released without another frame, so the
        // release shows only at the next Step or Place.
        Input.Release(key);
    }

    private static void TakeMachineColour()
    {
        // Repeats the ColourMachine job's input and its 400 frames of waiting, so the player ends
        // as that job checks, on layer 12.
        Place(33, 0, 90);
        Hold(KeyCode.D, 10);
        Step(400);
    }

    private static void PullBoxIntoHole()
    {
        Place(19, 0, 90);
        Hold(KeyCode.B, 40);
        Step(300);
    }

    /// <summary>
    /// Walks onto the switch-box in the hole from its left.
    /// </summary>
    private static void StepOnSwitch()
    {
        Place(21.5f, 0, 90);
        Hold(KeyCode.D, 10);
    }

    [Fact]
    public void WalkAndRun()
    {
        Animator animator = Player.GetComponent<Animator>();
        ParticleSystem runDust = Find("RunDust").GetComponent<ParticleSystem>();
        Input.Press(KeyCode.A);
        Step(50);
        Assert.Equal(-10, Player.position.x, 2);
        Assert.True(Quaternion.Angle(Player.rotation, Quaternion.Euler(0, 270, 0)) < 1);
        Assert.True(animator.GetBool("Move"));
        Assert.False(runDust.isPlaying);

        Input.Press(KeyCode.LeftShift);
        Step(25);
        // Running takes x from -10 to -20 in 25 frames, 0.4 units a frame.
        Assert.Equal(-20, Player.position.x, 2);
        Assert.True(animator.GetBool("Run"));
        // Move turns false while Run is true, so the two bools do not both hold during a run.
        Assert.False(animator.GetBool("Move"));
        Assert.True(runDust.isPlaying);

        Input.Release(KeyCode.A);
        Input.Release(KeyCode.LeftShift);
        Step(1);
        Assert.False(animator.GetBool("Run"));
        Assert.False(runDust.isPlaying);
    }

    [Fact]
    public void CameraFollows()
    {
        Transform mainCamera = Find("Main Camera").transform;
        Input.Press(KeyCode.A);
        Step(50);
        Assert.True(mainCamera.position.x > Player.position.x + 1);
        Input.Release(KeyCode.A);
        Step(300);
        // After 300 idle frames the camera must sit at the player plus (0, 8, -12), within 0.01.
        Assert.True(Vector3.Distance(mainCamera.position, Player.position + new Vector3(0, 8, -12)) < 0.01f);
    }

    [Fact]
    public void CloudDrifts()
    {
        Step(1500);
        Vector3 cloud = Find("Cloud").transform.position;
        // Precision 1 compares after rounding both sides to one decimal, so the cloud must be near
        // (4, 15, 19) after 1500 frames.
        Assert.Equal(4, cloud.x, 1);
        Assert.Equal(15, cloud.y, 1);
        Assert.Equal(19, cloud.z, 1);
    }

    [Fact]
    public void GearSpins()
    {
        Step(50);
        // A quarter turn about z in 50 frames, 1.8 degrees a frame if the gear starts unrotated.
        Assert.True(Quaternion.Angle(Find("Gear").transform.rotation, Quaternion.Euler(0, 0, 90)) < 0.1f);
    }

    [Fact]
    public void StartTransition()
    {
        GameObject image = Find("ScreenTranslateImage");
        Material material = image.GetComponent<Image>().material;
        Step(60);
        Assert.True(image.activeSelf);
        Assert.InRange(material.GetFloat("_Scale"), 2, 3);
        Step(70);
        Assert.False(image.activeSelf);
        Assert.Equal(5, material.GetFloat("_Scale"));
    }

    [Fact]
    public void PauseAndContinue()
    {
        Image pauseImage = Find("PauseButton").GetComponent<Image>();
        Button pauseButton = Find("PauseButton").GetComponent<Button>();
        GameObject continueButton = Find("ContinueButton");
        Step(1);
        Level.Click(continueButton);
        Assert.True(pauseButton.enabled);
        // The sprite moves from ui0 to ui1 and ui2 about every 50 frames, back to ui0 by 155
        // frames after the click.
        Assert.Equal("ui0", pauseImage.sprite.name);
        Step(55);
        Assert.Equal("ui1", pauseImage.sprite.name);
        Step(50);
        Assert.Equal("ui2", pauseImage.sprite.name);
        Step(50);
        Assert.Equal("ui0", pauseImage.sprite.name);

        Level.Click(pauseButton.gameObject);
        Step(52);
        Level.Click(continueButton);
        Assert.True(Find("ScreenTranslateImage").activeSelf);
        Assert.Equal(0, Find("ScreenTranslateImage").GetComponent<Image>().material.GetFloat("_Scale"), 1);
        Step(200);
        Assert.True(continueButton.activeInHierarchy);
        // The continue button must have grown to within one unit of 600 by 280.
        Assert.True(Vector2.Distance(((RectTransform)continueButton.transform).sizeDelta, new Vector2(600, 280)) < 1);
        Assert.StartsWith("ui", continueButton.GetComponent<Image>().sprite.name);
        Assert.True(continueButton.GetComponent<Button>().enabled);

        Level.Click(continueButton);
        Step(200);
        Assert.False(continueButton.activeInHierarchy);
        Assert.False(Find("ScreenTranslateImage").activeSelf);
        Assert.True(pauseButton.enabled);
    }

    [Fact]
    public void JumpAndLand()
    {
        Step(1);
        // A one-frame press is enough to leave the ground, and gravity must then read -10, not the
        // stub's default of -9.81.
        Hold(KeyCode.Space, 1);
        Assert.False(Ctrl.onGround);
        Assert.Equal(-10, Physics.gravity.y);
        Step(20);
        Assert.True(Player.position.y > 2);
        Hold(KeyCode.Space, 1);
        Step(85);
        Assert.True(Ctrl.onGround);
        Assert.Equal(0, Player.position.y, 3);
        Assert.Equal(-5, Physics.gravity.y);
    }

    [Fact]
    public void AimAtABox()
    {
        Place(20, 0, 90);
        Assert.Equal(0.3f, Light("Box"), 3);
        Place(30, -2, 180);
        Assert.Equal(0.3f, Light("Box2"), 3);
        Assert.Equal(0, Light("Box"));
    }

    [Fact]
    public void PullOrPushABox()
    {
        Place(20, 0, 90);
        Hold(KeyCode.B, 20);
        Assert.InRange(Find("Box").transform.position.x, 25.6f, 27);
        Place(30, -2, 180);
        Hold(KeyCode.B, 20);
        Assert.True(Find("Box2").transform.position.z < -10);
    }

    [Fact]
    public void BoxIntoTheHole()
    {
        PullBoxIntoHole();
        GameObject box = Find("Box");
        // The box must now be a child of Hole at (24, 0, 0), within 0.1, with its collider turned
        // into a trigger but still enabled.
        Assert.Equal("Hole", box.transform.parent.gameObject.name);
        Assert.True(Vector3.Distance(box.transform.position, new Vector3(24, 0, 0)) < 0.1f);
        Assert.Equal(0.2f, Find("Inner").transform.localPosition.y, 1);
        Assert.True(box.GetComponent<BoxCollider>().isTrigger);
        Assert.True(box.GetComponent<BoxCollider>().enabled);
        Assert.True(box.GetComponent<Switch>().enabled);
    }

    [Fact]
    public void Switch()
    {
        PullBoxIntoHole();
        StepOnSwitch();
        Step(150);
        Assert.Equal(11, Find("Box").layer);
        Assert.Equal(11, Find("SwitchPlate").layer);
        Assert.Equal(0, Translate("Inner"));
        Assert.Equal(0, Translate("SwitchPlate", 1));

        StepOnSwitch();
        Assert.Equal(0, Translate("Inner"));
        Assert.Equal(0, Translate("SwitchPlate"));

        // Setting layer 12 directly gives the player the layer ColourMachine shows the machine
        // giving, without running the machine.
        Find("Player").layer = 12;
        StepOnSwitch();
        Step(150);
        Assert.Equal(12, Find("SwitchPlate").layer);
        Assert.Equal(1.5f, Translate("Shell"));
        Assert.Equal(12, Translate("SwitchPlate"));
    }

    [Fact]
    public void ColourMachine()
    {
        Place(33, 0, 90);
        Hold(KeyCode.D, 10);
        Assert.False(Ctrl.activeBool);
        Step(100);
        Assert.Equal(1.3f, Player.position.y, 1);
        Step(300);
        Assert.Equal(12, Find("Player").layer);
        Assert.Equal(5, Translate("Mesh"));
        Assert.Equal(5, Translate("Mesh", 2));
        Assert.Equal(5, Translate("Hair"));
        Assert.Equal(8, Translate("Mark"));
        Assert.True(Find("MachineFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Ctrl.activeBool);
        Assert.Equal(1, Player.position.y, 3);
    }

    [Fact]
    public void MagneticPlate()
    {
        Place(14.5f, 0, 90);
        Hold(KeyCode.D, 10);
        Assert.Equal(20, Ctrl.moveSpeed);
        Hold(KeyCode.D, 10);
        Assert.Equal(10, Ctrl.moveSpeed);

        TakeMachineColour();
        // Facing +z with no key held, the player must drift below 16.5 from x = 17 and past 19.5
        // from x = 19 within 20 frames.
        Place(17, 0, 0);
        Step(20);
        Assert.True(Player.position.x < 16.5f);
        Place(19, 0, 0);
        Step(20);
        Assert.True(Player.position.x > 19.5f);
    }

    [Fact]
    public void DeathAndRespawn()
    {
        Place(41, 0, 90);
        Hold(KeyCode.D, 10);
        Assert.True(Ctrl.isDead);
        Assert.True(Player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Dead"));
        Step(85);
        Assert.True(Find("DeadFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Find("Body").activeSelf);
        Assert.False(Find("BoxTarget").activeSelf);
        Assert.NotEqual(8, Find("Main Camera").transform.position.y, 2);
        Step(100);
        Assert.Equal("RevivePoint", Find("Main Camera").GetComponent<MainCam>().targetTransform.gameObject.name);
        Step(150);
        Assert.False(Ctrl.isDead);
        Assert.True(Vector3.Distance(Player.position, Vector3.zero) < 0.01f);
        Assert.True(Find("ReviveFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Find("BornFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Find("Body").activeSelf);
        Assert.True(Find("BoxTarget").activeSelf);
    }

    [Fact]
    public void PitSkipsTheDeathAnimation()
    {
        // Place's second argument is z, so the player starts at (0, 0, 5) facing +z.
        Place(0, 5, 0);
        Hold(KeyCode.W, 10);
        Assert.True(Ctrl.isDead);
        Assert.True(Find("DeadFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Find("Body").activeSelf);
    }

    [Fact]
    public void Coins()
    {
        Transform coin = Find("Coin").transform;
        Step(10);
        Quaternion spin = coin.rotation;
        Step(1);
        // One frame turns the coin by 2 degrees, compared to one decimal.
        Assert.Equal(2, Quaternion.Angle(spin, coin.rotation), 1);
        Assert.True(coin.position.y > 0.55f);

        Hold(KeyCode.D, 30);
        Assert.True(coin.GetComponent<AudioSource>().isPlaying);
        Assert.True(Find("Coin2").GetComponent<AudioSource>().isPlaying);
        Assert.True(coin.position.y > 1);
        Step(50);
        Assert.False(coin.gameObject.activeSelf);
        Assert.False(Find("Coin2").activeSelf);
        Assert.Equal(0, coin.localScale.x, 2);
    }

    [Fact]
    public void WaterTrail()
    {
        Place(7, 0, 90);
        Hold(KeyCode.D, 10);
        Assert.True(Find("WaterFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Find("GrassFx").GetComponent<ParticleSystem>().isPlaying);
        Hold(KeyCode.D, 20);
        Assert.False(Find("WaterFx").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Find("GrassFx").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void Leaves()
    {
        Place(11, 0, 90);
        Assert.False(Find("Leaves").GetComponent<ParticleSystem>().isPlaying);
        Hold(KeyCode.D, 10);
        Assert.True(Find("Leaves").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void Butterflies()
    {
        Transform[] butterflies = { Find("Butterfly").transform, Find("Butterfly2").transform };
        Step(100);
        foreach (Transform butterfly in butterflies)
        {
            Assert.InRange(butterfly.position.x, -15, -9);
            Assert.InRange(butterfly.position.y, 0.5f, 4);
        }

        Place(-6, 0, 270);
        Hold(KeyCode.A, 20);
        Step(150);
        foreach (Transform butterfly in butterflies)
        {
            Assert.True(butterfly.GetComponent<ButterflySingle>().isFollowPlayer);
            Assert.True(Vector3.Distance(butterfly.position, Player.position + new Vector3(0, 2, 0)) < 2);
        }

        Place(20, 0, 90);
        Step(300);
        foreach (Transform butterfly in butterflies)
        {
            Vector3 position = butterfly.position;
            // Each pass runs 100 more frames, so the second butterfly is checked 100 frames after
            // the first.
            Step(100);
            Assert.False(butterfly.GetComponent<ButterflySingle>().isFollowPlayer);
            Assert.InRange(butterfly.position.x, -15, -9);
            Assert.NotEqual(position, butterfly.position);
        }
    }
}
