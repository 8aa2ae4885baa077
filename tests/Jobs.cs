using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The jobs of shared/LEVEL.md, each played on a fresh level as a user would.
/// </summary>
public class Jobs
{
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

    private static GameObject Find(string name) => GameObject.Find(name);

    private static Transform Player => Find("Player").transform;

    [Fact]
    public void WalkAndRun()
    {
        Animator animator = Player.GetComponent<Animator>();
        ParticleSystem runDust = Find("RunDust").GetComponent<ParticleSystem>();
        Input.Press(KeyCode.D);
        Step(50);
        Assert.Equal(10, Player.position.x, 2);
        Assert.True(Quaternion.Angle(Player.rotation, Quaternion.Euler(0, 90, 0)) < 1);
        Assert.True(animator.GetBool("Move"));
        Assert.False(runDust.isPlaying);

        Input.Press(KeyCode.LeftShift);
        Step(25);
        Assert.Equal(20, Player.position.x, 2);
        Assert.True(animator.GetBool("Run"));
        Assert.False(animator.GetBool("Move"));
        Assert.True(runDust.isPlaying);

        Input.Release(KeyCode.D);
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
        Assert.True(Vector3.Distance(mainCamera.position, Player.position + new Vector3(0, 8, -12)) < 0.01f);
    }

    [Fact]
    public void CloudDrifts()
    {
        Step(1500);
        Vector3 cloud = Find("Cloud").transform.position;
        Assert.Equal(4, cloud.x, 1);
        Assert.Equal(15, cloud.y, 1);
        Assert.Equal(19, cloud.z, 1);
    }

    [Fact]
    public void GearSpins()
    {
        Step(50);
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
        Assert.Equal("ui0", pauseImage.sprite.name);
        Step(55);
        Assert.Equal("ui1", pauseImage.sprite.name);
        Step(50);
        Assert.Equal("ui2", pauseImage.sprite.name);
        Step(50);
        Assert.Equal("ui0", pauseImage.sprite.name);

        Level.Click(pauseButton.gameObject);
        Step(52);
        Assert.True(Find("ScreenTranslateImage").activeSelf);
        Assert.Equal(0, Find("ScreenTranslateImage").GetComponent<Image>().material.GetFloat("_Scale"), 1);
        Step(200);
        Assert.True(continueButton.activeInHierarchy);
        Assert.True(Vector2.Distance(((RectTransform)continueButton.transform).sizeDelta, new Vector2(600, 280)) < 1);
        Assert.StartsWith("ui", continueButton.GetComponent<Image>().sprite.name);
        Assert.True(continueButton.GetComponent<Button>().enabled);

        Level.Click(continueButton);
        Step(200);
        Assert.False(continueButton.activeInHierarchy);
        Assert.False(Find("ScreenTranslateImage").activeSelf);
        Assert.True(pauseButton.enabled);
    }
}
