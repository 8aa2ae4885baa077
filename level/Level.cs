/*
 * Builds the whole playable scene in code: GameObjects with tags, layers, colliders, renderers,
 * particle systems and UI objects, plus the game's scripts, with their public fields set and
 * linked to one another. Build first calls Engine.Clear, so a second call starts again from an
 * empty scene at frame 0. Each small helper adds one kind of piece and returns it, so the calls
 * can nest. Build also keeps the UICtrl it creates in a static field that Click relies on, so
 * Build must run before any Click.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene of shared/LEVEL.md from the scripts and their serialized
/// fields, as Unity would load it from a scene file. Renderers and sprites are blank placeholders.
/// </summary>
public static class Level
{
    /// <summary>
    /// Set only by Build; until then it is null, and Click would fail on it.
    /// </summary>
    private static UICtrl uiCtrl;

    public static void Build()
    {
        Engine.Clear();
        // A centre of y -0.5 and a height of 1 put the ground's top face at y 0, where the player,
        // coins and other props stand.
        Box(Make("Ground", 16, -0.5f, 0, null, "Ground"), 100, 1, 40);

        // The "Player" tag is what ButterflyTrigger checks for when something enters or leaves its
        // trigger.
        GameObject player = Make("Player", 0, 0, 0, null, "Player", 11);
        // A 2-high collider raised by 1 spans from the feet at y 0 up to y 2.
        Box(player, 1, 2, 1).center = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        // Make sets the parent before the position, so each child's coordinates are world
        // positions; they match local ones here only because the player sits at the origin.
        Transform body = Make("Body", 0, 0, 0, Make("Model", 0, 0, 0, player.transform).transform).transform;
        GameObject mesh = Paint<SkinnedMeshRenderer>(Make("Mesh", 0, 0, 0, body), "Body0", "Body1", "Body2");
        Make("Bone", 0, 0, 0, mesh.transform);
        Transform head = Make("Head", 0, 0, 0, mesh.transform).transform;
        // Creation order sets child indices: Bone and Head are children 0 and 1 of Mesh, and the
        // three placeholders come before Hair, which becomes Head's child 3.
        for (int i = 0; i < 3; i++)
        {
            Make("Placeholder", 0, 0, 0, head);
        }
        Paint<SkinnedMeshRenderer>(Make("Hair", 0, 0, 0, head), "Hair");
        Paint<SpriteRenderer>(Make("Mark", 0, 0, 0, player.transform), "Mark");
        Make("RayPoint", 0, 0.5f, 0.6f, player.transform);
        Make("BoxTarget", 0, 0.5f, 3, player.transform);
        // The order of these six names fixes the indices used below: 0 to 3 go to PlayerCtrl, 4 is
        // the water effect and 5 the grass effect.
        ParticleSystem[] playerFx = new[] { "RunDust", "DeadFx", "BornFx", "ReviveFx", "WaterFx", "GrassFx" }
            .Select(fxName => Make(fxName, 0, 0, 0, player.transform).AddComponent<ParticleSystem>()).ToArray();
        playerFx[5].Play();
        PlayerCtrl playerCtrl = player.AddComponent<PlayerCtrl>();
        playerCtrl.keyCodes = new[] { KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.B };
        playerCtrl.thisParticleSystem = playerFx.Take(4).ToArray();
        EnvParticleSystem envParticleSystem = player.AddComponent<EnvParticleSystem>();
        envParticleSystem.waterParticleSystem = playerFx[4];
        envParticleSystem.grassParticleSystem = playerFx[5];

        // Pitched down 30 degrees, the camera's forward ray from (0, 8, -12) drops 12 × tan 30° ≈
        // 6.93 over 12 units, so it crosses z 0 at about y 1.07, near the player's middle.
        GameObject mainCamera = Make("Main Camera", 0, 8, -12);
        mainCamera.transform.eulerAngles = new Vector3(30, 0, 0);
        mainCamera.AddComponent<Camera>();
        playerCtrl.mainCam = mainCamera.AddComponent<MainCam>();
        playerCtrl.mainCam.targetTransform = player.transform;
        uiCtrl = mainCamera.AddComponent<UICtrl>();
        uiCtrl.player = player.transform;
        uiCtrl.continueUISpeed = 5;
        // Built directly rather than through Make, so the canvas and its UI children keep the
        // default tag, layer and position.
        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        uiCtrl.screenTranslateImage = Ui("ScreenTranslateImage", canvas, typeof(Image));
        uiCtrl.screenTranslateImage.GetComponent<Image>().material = new Material("ScreenTranslate");
        uiCtrl.UIList = new[] { Ui("PauseButton", canvas, typeof(Image), typeof(Button)) };
        Transform continuePanel = Ui("ContinuePanel", canvas).transform;
        // All three objects share the name ContinueButton, so a command that names it reaches only
        // whichever one GameObject.Find returns.
        uiCtrl.continueUIRectTransform = Enumerable.Range(0, 3)
            .Select(i => (RectTransform)Ui("ContinueButton", continuePanel, typeof(Image), typeof(Button)).transform).ToArray();
        uiCtrl.uiSprites = Enumerable.Range(0, 12).Select(i => new Sprite("ui" + i)).ToArray();
        // Linear in the stub curve, so at time 0.5 this gives 2.5.
        uiCtrl.pauseAnimCurve = Curve(0, 0, 1, 5);

        Coin coin = Pickup("Coin", 4).AddComponent<Coin>();
        // Rises to 0.2 at 0.5 and falls back to 0 at 1, for example 0.1 at time 0.25.
        coin.axisYAnimCurve = Curve(0, 0, 0.5f, 0.2f, 1, 0);
        coin.raiseAnimCurve = Curve(0, 0, 1, 2);
        coin.disappearAnimCurve = Curve(0, 1, 1, 0);
        Coin2 coin2 = Pickup("Coin2", 6).AddComponent<Coin2>();
        coin2.axisYAnimCurve = Curve(0, 0, 0.5f, 0.2f, 1, 0);
        coin2.raiseAnimCurve = Curve(0, 0, 1, 2);
        coin2.disappearAnimCurve = Curve(0, 1, 1, 0);

        // A centre of y 0.1 and a height of 0.2 make the water trigger span from the ground's top
        // at 0 up to 0.2.
        Box(Make("Water", 10, 0.1f, 0, null, "Water"), 3, 0.2f, 4, true);
        GameObject leaves = Make("Leaves", 14, 1, 0);
        Box(leaves, 2, 2, 4, true);
        // Leaves carries both the trigger script and the ParticleSystem it is given.
        leaves.AddComponent<EnvParticleTrigger>().envParticleSystem = leaves.AddComponent<ParticleSystem>();
        // The magnetic plate, the switch plate and the translate machine all share layer 12; the
        // switch plate gets materials but no collider.
        Box(Make("MagneticPlate", 18, 0.05f, 0, null, "Untagged", 12), 4, 0.1f, 4, true).gameObject.AddComponent<MagneticPlate>();
        Box(Make("Hole", 24, 0, 0), 2, 0.6f, 2, true).gameObject.AddComponent<Hole>();
        GameObject switchPlate = Paint<MeshRenderer>(Make("SwitchPlate", 24, 0.05f, -4, null, "Untagged", 12), "Plate0", "Plate1");
        // Both boxes stand at x 30, Box at z 0 on layer 12 and Box2 at z -8 on layer 11, the
        // player's layer, and both use the same switch plate.
        MovableBox("Box", 0, 12, switchPlate);
        MovableBox("Box2", -8, 11, switchPlate);
        GameObject translateMachine = Make("TranslateMachine", 36, 0.5f, 0, null, "Untagged", 12);
        Box(translateMachine, 2, 1, 2).gameObject.AddComponent<TranslateMachine>();
        Make("MachineFx", 36, 0.5f, 0, translateMachine.transform).AddComponent<ParticleSystem>();
        // One revive point is shared by both death triggers.
        Transform revivePoint = Make("RevivePoint", 0, 3, 0).transform;
        DeadTrigger spikes = Box(Make("Spikes", 44, 0.5f, 0), 2, 1, 4).gameObject.AddComponent<DeadTrigger>();
        spikes.revivePointTransform = revivePoint;
        spikes.animName = "Dead";
        DeadTrigger pit = Box(Make("Pit", 0, 0.5f, 8), 2, 1, 2).gameObject.AddComponent<DeadTrigger>();
        pit.revivePointTransform = revivePoint;
        pit.animName = "";

        // ButterflyTrigger walks every child of its own parent, so the butterflies have to be
        // created as siblings under this object.
        Transform butterflies = Make("Butterflies", -12, 0, 0).transform;
        Box(Make("ButterflyTrigger", -12, 1, 0, butterflies), 6, 2, 6, true).gameObject.AddComponent<ButterflyTrigger>();
        Butterfly("Butterfly", -12, 2, 0, butterflies, player);
        Butterfly("Butterfly2", -11, 2.5f, 1, butterflies, player);

        Cloud cloud = Make("Cloud", 0, 15, 20).AddComponent<Cloud>();
        // Three identical curves, going -1, 1, -1 over 60 time units, for example 0 at 15; each of
        // the three arrays holds three entries.
        cloud.animationCurve = Enumerable.Range(0, 3).Select(i => Curve(0, -1, 30, 1, 60, -1)).ToArray();
        cloud.moveSpeed = new[] { 1, 0.5f, 0.25f };
        cloud.moveArea = new float[] { 4, 1, 2 };
        Make("Gear", 8, 3, 6).AddComponent<Gear>().rotSpeed = 90;
    }

    /// <summary>
    /// What a click on a UI button does: an active and enabled button is selected and runs
    /// UICtrl.PauseGame, which the scene wires to the pause and continue buttons.
    /// </summary>
    public static void Click(GameObject button)
    {
        // Nothing happens if the object is inactive, has no Button, or its Button is disabled.
        if (button.activeInHierarchy && button.GetComponent<Button>() is Button clicked && clicked.enabled)
        {
            // The selection is set before PauseGame runs, so during that call this button is the
            // EventSystem's current selected object.
            EventSystem.current.currentSelectedGameObject = button;
            uiCtrl.PauseGame();
        }
    }

    /// <summary>
    /// Defaults are tag "Untagged" and layer 0; the position given is in world space, because it is
    /// applied after the parent.
    /// </summary>
    private static GameObject Make(string name, float x, float y, float z, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.tag = tag;
        gameObject.layer = layer;
        gameObject.transform.parent = parent;
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>
    /// Only the size is set, so the centre stays at the object's origin unless the caller moves it,
    /// as the player's collider does.
    /// </summary>
    private static BoxCollider Box(GameObject gameObject, float x, float y, float z, bool isTrigger = false)
    {
        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(x, y, z);
        boxCollider.isTrigger = isTrigger;
        return boxCollider;
    }

    private static GameObject Paint<T>(GameObject gameObject, params string[] materialNames) where T : Renderer, new()
    {
        // Each name becomes its own new Material, so no two renderers share one.
        gameObject.AddComponent<T>().materials = materialNames.Select(n => new Material(n)).ToArray();
        return gameObject;
    }

    private static GameObject Ui(string name, Transform parent, params System.Type[] components)
    {
        // RectTransform is put in front of the requested components, so every UI object gets one;
        // no tag, layer or position is set.
        GameObject gameObject = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        gameObject.transform.parent = parent;
        return gameObject;
    }

    /// <summary>
    /// Keys from pairs of time and value.
    /// </summary>
    private static AnimationCurve Curve(params float[] pairs)
    {
        // Values are read two at a time, and an odd last value is dropped: Curve(0, 0, 1, 5) gives
        // the keys (0, 0) and (1, 5).
        return new AnimationCurve(Enumerable.Range(0, pairs.Length / 2).Select(i => new Keyframe(pairs[2 * i], pairs[2 * i + 1])).ToArray());
    }

    private static GameObject Pickup(string name, float x)
    {
        // At y 0.5 the 1-unit trigger rests on the ground's top at y 0.
        GameObject coin = Make(name, x, 0.5f, 0);
        Box(coin, 1, 1, 1, true);
        coin.AddComponent<AudioSource>();
        return coin;
    }

    private static void MovableBox(string name, float z, int layer, GameObject switchPlate)
    {
        GameObject box = Make(name, 30, 0.5f, z, null, "Box", layer);
        Box(box, 1, 1, 1);
        box.AddComponent<Rigidbody>();
        // Inner and Shell sit at the box's own position, so their local offset is zero.
        Paint<MeshRenderer>(Make("Inner", 30, 0.5f, z, box.transform), "Inner");
        Paint<MeshRenderer>(Make("Shell", 30, 0.5f, z, box.transform), "Shell");
        Switch boxSwitch = box.AddComponent<Switch>();
        // A disabled script is skipped by Engine.RunFrame for both Start and Update until
        // something enables it.
        boxSwitch.enabled = false;
        boxSwitch.plateGameObject = switchPlate;
    }

    private static void Butterfly(string name, float x, float y, float z, Transform parent, GameObject player)
    {
        GameObject gameObject = Make(name, x, y, z, parent);
        gameObject.AddComponent<Animator>();
        ButterflySingle butterfly = gameObject.AddComponent<ButterflySingle>();
        butterfly.player = player;
        // Both butterflies get the same range arrays; only their names and positions differ.
        butterfly.moveAreaRange = new float[] { -3, 3, 0.5f, 3, -3, 3 };
        butterfly.moveDistanceRange = new float[] { -1, 1, -0.5f, 0.5f, -1, 1 };
        butterfly.moveSpeedRange = new float[] { 1, 2 };
        butterfly.autoFlyTimerRange = new float[] { 0.5f, 1 };
        butterfly.followPlayerDistanceRange = new float[] { -1, 1, 1.5f, 2.5f, -1, 1 };
        butterfly.followPlayerSpeedRange = new float[] { 2, 3 };
        butterfly.followPlayerTimerRange = new float[] { 0.3f, 0.6f };
        butterfly.thisAnimatorSpeed = new float[] { 0.8f, 1.2f };
    }
}
