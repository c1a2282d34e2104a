/*
 * Turns game events into scene changes. A voice respawn reloads the main scene at normal speed. A
 * voice pause or profanity freezes time and adds the pause menu or hell scene on top, and player
 * death adds the game-over scene once. The subscriptions exist only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;

#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

public class SceneController : MonoBehaviour
{
    private void OnEnable()
    {
        VoiceRecognition.RequestToRespawn += OnRespawn;
        VoiceRecognition.Pause += OnPause;
        EventManager.OnProfanity += LoadHellScene;
        EventManager.OnPlayerDeath += LoadGameOverScene;
    }

    private void OnDisable()
    {
        VoiceRecognition.RequestToRespawn -= OnRespawn;
        EventManager.OnProfanity -= LoadHellScene;
        EventManager.OnPlayerDeath -= LoadGameOverScene;
        VoiceRecognition.Pause -= OnPause;
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void LoadGameOverScene()
    {
        // Scans the loaded scenes so repeated death events never add a second game-over scene.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            if (SceneManager.GetSceneAt(i).name == "GameOverScene")
            {
                return;
            }
        }

        SceneManager.LoadSceneAsync("GameOverScene", LoadSceneMode.Additive);
    }

    public void LoadHellScene()
    {
        // A time scale of 0 stops scaled time while the added scene is shown, and OnRespawn sets
        // it back to 1.
        Time.timeScale = 0;
        SceneManager.LoadSceneAsync("HellScene", LoadSceneMode.Additive);
    }

    private void OnRespawn()
    {
        Time.timeScale = 1;
        // A non-additive load replaces every loaded scene, which also drops any overlay scenes.
        SceneManager.LoadScene("MainScene");
    }

    private void OnPause()
    {
        Time.timeScale = 0;
        SceneManager.LoadSceneAsync("PauseMenu", LoadSceneMode.Additive);
    }
}
