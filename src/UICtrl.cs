/*
 * Runs the screen transition and pause menu. Start hides the three continue buttons, collapses
 * them to zero size, and starts an opening transition and a cycling pause-button sprite. PauseGame
 * reads the name of the selected UI object and runs GamePause. That either plays a closing
 * transition centered on the player and grows the continue buttons in turn, or shrinks them and
 * plays the transition again. The transition is a material on screenTranslateImage driven through
 * _Target, _Scale and _OffsetUV. Button clicks are disabled while either path animates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICtrl : MonoBehaviour
{
    /// <summary>
    /// Index 0 sets the opening transition's rate and index 1 the pause and continue curve rate.
    /// </summary>
    public float[] translateSpeed = { 2f, 1f };

    public float continueUISpeed = 1f;

    public Transform player;

    /// <summary>
    /// Three entries sharing one parent are used by index, so exactly three are expected.
    /// </summary>
    public RectTransform[] continueUIRectTransform;

    public GameObject screenTranslateImage;

    public GameObject[] UIList;

    /// <summary>
    /// Sprites 0 to 2 animate the pause button, and 3 to 5, 6 to 8 and 9 to 11 the three continue
    /// buttons, so at least twelve are needed.
    /// </summary>
    public Sprite[] uiSprites;

    public AnimationCurve pauseAnimCurve;

    private Material screenTranslateImageMat;

    /// <summary>
    /// Set when the pause menu opens and cleared when it closes; ContinueButtonAnim loops only
    /// while it is true.
    /// </summary>
    private bool continueButtonAnimBool;

    void Start()
    {
        screenTranslateImageMat = screenTranslateImage.GetComponent<Image>().material;

        // 繼續遊戲的UI與相關功能的排程開啟與關閉
        continueUIRectTransform[0].parent.gameObject.SetActive(false);
        for (int i = 0; i < continueUIRectTransform.Length; i++)
        {
            continueUIRectTransform[i].sizeDelta = Vector2.zero;
        }
        StartCoroutine("GameStart");
        StartCoroutine("PauseButtonAnim");
    }

    public void PauseGame()
    {
        // Only the names PauseButton and ContinueButton run an animation. Any other name disables
        // the buttons, re-enables only the pause button, and leaves the continue buttons disabled.
        StartCoroutine(GamePause(EventSystem.current.currentSelectedGameObject.name));
    }

    /// <summary>
    /// 暫停鍵圖片輪流替換的動畫
    /// </summary>
	IEnumerator PauseButtonAnim()
	{

		Image pauseButtonImage = UIList[0].GetComponent<Image>();
		int uiSpritesIndex = 0;
		// Cycles sprites 0, 1, 2 once per second for as long as UIList[0] compares as non-null.
		while (UIList[0] != null)
		{
			pauseButtonImage.sprite = uiSprites[uiSpritesIndex];
			uiSpritesIndex++;
			if (uiSpritesIndex > 2)
			{
				uiSpritesIndex = 0;
			}
			yield return new WaitForSeconds(1);
		}
	}

    /// <summary>
    /// 繼續遊戲按鍵換圖片的動畫效果
    /// </summary>
    IEnumerator ContinueButtonAnim()
    {
        List<Image> continueUIImage = new List<Image>();
        for (int i = 0; i < continueUIRectTransform.Length; i++)
        {
            continueUIImage.Add(continueUIRectTransform[i].GetComponent<Image>());
        }
        // Each button steps through its own three sprites every 0.3 s; button 0 shows 3, 4, 5, 3
        // and so on.
        int[] uiSpritesIndex = { 3, 6, 9 };
        while (continueButtonAnimBool)
        {
            continueUIImage[0].sprite = uiSprites[uiSpritesIndex[0]];
            continueUIImage[1].sprite = uiSprites[uiSpritesIndex[1]];
            continueUIImage[2].sprite = uiSprites[uiSpritesIndex[2]];
            uiSpritesIndex[0]++;
            uiSpritesIndex[1]++;
            uiSpritesIndex[2]++;
            if (uiSpritesIndex[0] > 5)
            {
                uiSpritesIndex[0] = 3;
            }
            if (uiSpritesIndex[1] > 8)
            {
                uiSpritesIndex[1] = 6;
            }
            if (uiSpritesIndex[2] > 11)
            {
                uiSpritesIndex[2] = 9;
            }
            yield return new WaitForSeconds(0.3f);
        }
    }

    IEnumerator GameStart()
    {
        // 開啟轉換的圖片功能
        screenTranslateImage.SetActive(true);

        // 設置起始位置在中間
        screenTranslateImageMat.SetVector("_Target", Vector4.zero);
        // 開場的時候特效是擴散
        screenTranslateImageMat.SetFloat("_Scale", 0);
        // 動畫效果速度
        screenTranslateImageMat.SetVector("_OffsetUV", new Vector2(-0.3F, 0.4f));

        float timer = 0.0F;
        // With translateSpeed[0] at 2, _Scale climbs from 0 to 5 in 2.5 s; the final set pins it
        // to exactly 5 after the last step overshoots.
        while (timer < 5)
        {
            timer += Time.deltaTime * translateSpeed[0];
            screenTranslateImageMat.SetFloat("_Scale", timer);
            yield return 0;
        }
        screenTranslateImageMat.SetFloat("_Scale", 5);

        // 全部動作完成之後將轉換圖片關閉
        screenTranslateImage.SetActive(false);

    }

    IEnumerator GamePause(string buttonName)
    {
        // 設置起始位置在玩家角色身上
        Vector3 playerScreenPoint = gameObject.GetComponent<Camera>().WorldToScreenPoint(player.position);
        // Dividing by screen size turns the player's pixel position into a 0 to 1 value; this
        // needs a Camera on this object.
        screenTranslateImageMat.SetVector("_Target", new Vector4(playerScreenPoint.x / Screen.width, playerScreenPoint.y / Screen.height, 0, 0));
        // 暫停和繼續遊戲的時候不能點UI按鍵
        UIList[0].GetComponent<Button>().enabled = false;
        for (int i = 0; i < continueUIRectTransform.Length; i++)
        {
            continueUIRectTransform[i].GetComponent<Button>().enabled = false;
        }

        switch (buttonName)
        {
            // 暫停的動畫效果
            case "PauseButton":
                // 開啟轉換的圖片功能
                screenTranslateImage.SetActive(true);
                // 開場的時候特效會縮小(跟畫面相反會有重疊效果的圖片)
                screenTranslateImageMat.SetFloat("_Scale", 5);
                // 方形圖片的座標
                screenTranslateImageMat.SetVector("_OffsetUV", new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f)));

                float pauseTimer = 1;
                // The timer runs from 1 down to 0, so pauseAnimCurve is read backwards over that
                // span.
                while (pauseTimer > 0)
                {
                    pauseTimer -= Time.deltaTime * translateSpeed[1];
                    screenTranslateImageMat.SetFloat("_Scale", pauseAnimCurve.Evaluate(pauseTimer));
                    yield return 0;
                }

                // 繼續遊戲按鈕成長大小    
                Vector2 targetScale = new Vector2(600, 280);
                // 開啟繼續遊戲的按鈕與圖片功能
                continueUIRectTransform[0].parent.gameObject.SetActive(true);
                // 遵從UI裡面的兩張按鈕替換圖片的效果
                continueButtonAnimBool = true;
                StartCoroutine("ContinueButtonAnim");

                // 按鈕放大的動畫效果
                while (Vector2.Distance(continueUIRectTransform[0].sizeDelta, targetScale) > 1 ||
                    Vector2.Distance(continueUIRectTransform[1].sizeDelta, targetScale) > 1 ||
                    Vector2.Distance(continueUIRectTransform[2].sizeDelta, targetScale) > 1)
                {
                    // Button 1 starts growing once button 0 is within 100 of 600 by 280, and
                    // button 2 once button 1 is. The start gap is about 662, so at continueUISpeed
                    // 1 the first button takes about 6.5 s to get within 1.
                    continueUIRectTransform[0].sizeDelta = Vector2.Lerp(continueUIRectTransform[0].sizeDelta, targetScale, Time.deltaTime * continueUISpeed);
                    if(Vector2.Distance(continueUIRectTransform[0].sizeDelta, targetScale) < 100)
                    {
                        continueUIRectTransform[1].sizeDelta = Vector2.Lerp(continueUIRectTransform[1].sizeDelta, targetScale, Time.deltaTime * continueUISpeed);
                    }
                    if (Vector2.Distance(continueUIRectTransform[1].sizeDelta, targetScale) < 100)
                    {
                        continueUIRectTransform[2].sizeDelta = Vector2.Lerp(continueUIRectTransform[2].sizeDelta, targetScale, Time.deltaTime * continueUISpeed);
                    }
                    
                    yield return 0;
                }

                // UI點擊的功能重新開啟
                for (int i = 0; i < continueUIRectTransform.Length; i++)
                {
                    // The pause button itself is re-enabled only after the switch.
                    continueUIRectTransform[i].GetComponent<Button>().enabled = true;
                }

                break;

            // 繼續遊戲的動畫效果
            case "ContinueButton":
                Vector2 targetScale2 = Vector2.zero;

                // The transition jumps to 0.5 immediately and stays there until the buttons have
                // nearly vanished.
                screenTranslateImageMat.SetFloat("_Scale", 0.5f);
                float continueTimer = 0.0F;
                // 繼續遊戲按鈕變小的動畫並且出現轉換特效
                while (Vector2.Distance(continueUIRectTransform[0].sizeDelta, targetScale2) > 1 ||
                    Vector2.Distance(continueUIRectTransform[1].sizeDelta, targetScale2) > 1 ||
                    Vector2.Distance(continueUIRectTransform[2].sizeDelta, targetScale2) > 1 ||
                    continueTimer < 1)
                {
                    continueUIRectTransform[0].sizeDelta = Vector2.Lerp(continueUIRectTransform[0].sizeDelta, targetScale2, Time.deltaTime * continueUISpeed);
                    // The shrink uses the same stagger with a 200 threshold. The curve only
                    // advances once button 2 is within 10 of zero, and the loop also needs
                    // continueTimer to reach 1, so the curve runs forward from 0 to 1.
                    if (Vector2.Distance(continueUIRectTransform[0].sizeDelta, targetScale2) < 200)
                    {
                        continueUIRectTransform[1].sizeDelta = Vector2.Lerp(continueUIRectTransform[1].sizeDelta, targetScale2, Time.deltaTime * continueUISpeed);
                    }
                    if (Vector2.Distance(continueUIRectTransform[1].sizeDelta, targetScale2) < 200)
                    {
                        continueUIRectTransform[2].sizeDelta = Vector2.Lerp(continueUIRectTransform[2].sizeDelta, targetScale2, Time.deltaTime * continueUISpeed);
                    }
                    if (Vector2.Distance(continueUIRectTransform[2].sizeDelta, targetScale2) < 10)
                    {
                        continueTimer += Time.deltaTime * translateSpeed[1];
                        screenTranslateImageMat.SetFloat("_Scale", pauseAnimCurve.Evaluate(continueTimer));
                    }
                    yield return 0;
                }
                // 繼續遊戲的按鈕與圖片功能關閉
                continueUIRectTransform[0].parent.gameObject.SetActive(false);
                // 關閉在UI之間替換圖片的動畫功能
                continueButtonAnimBool = false;
                // 轉換圖片關閉
                screenTranslateImage.SetActive(false);
                break;
        }
        // Re-enabled after either case finishes, so the pause button cannot be pressed
        // mid-animation.
        UIList[0].GetComponent<Button>().enabled = true;
    }
}
