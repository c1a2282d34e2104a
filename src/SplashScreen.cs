/*
 * Fades its Image in over loadDuration, then swaps MenuScene for MainScene (loaded additively)
 * while time is frozen. It then fades out, unfreezes time and unloads the SplashScreen scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class SplashScreen : MonoBehaviour
{
    private Image splashImage;

    public float loadDuration;

    private void Awake()
    {
        splashImage = GetComponent<Image>();
    }
    private void OnEnable()
    {

        StartCoroutine(FakeLoading());
    }




    IEnumerator FakeLoading()
    {
        float timer = 0;
        while (timer <= loadDuration)
        {
            timer += Time.deltaTime; 
            // Only alpha changes; the colour channels are kept.
            var lerp = Mathf.Lerp(0f, 1f, timer / loadDuration);
            splashImage.color = new Color(splashImage.color.r, splashImage.color.g,splashImage.color.b , lerp);
            yield return null;
        }

        Time.timeScale = 0;
        SceneManager.UnloadSceneAsync("MenuScene");
        SceneManager.LoadSceneAsync("MainScene", LoadSceneMode.Additive);

        timer = 0;
        while (timer <= loadDuration)
        {
            // With timeScale 0, deltaTime is 0, so the fade-out advances a fixed 0.02 per frame;
            // loadDuration 1 takes about 50 frames.
            timer +=0.02f;
            var lerp = Mathf.Lerp(1f, 0f, timer / loadDuration);
            splashImage.color = new Color(splashImage.color.r, splashImage.color.g, splashImage.color.b, lerp);
            yield return null;
        }
        Time.timeScale = 1;
        SceneManager.UnloadSceneAsync("SplashScreen");
    }
}
