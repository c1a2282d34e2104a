/*
 * At Start, begins listening for the single keyword "Alleluia". When it is heard, sets timeScale
 * back to 1 and unloads the scene named sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;

public class Resume : MonoBehaviour
{
    public string sceneName;

    private KeywordRecognizer recogniser;
    private string[] keywords = new string[] { "Alleluia" };
    private void Start()
    {
        InitRecognizer();
    }


    void InitRecognizer()
    {
        // The recogniser is started here and disposed when the pause scene is unloaded.
        recogniser = new KeywordRecognizer(keywords);
        recogniser.OnPhraseRecognized += KeywordRecogniserOnPhraseRecognised;
        recogniser.Start();
    }

    void KeywordRecogniserOnPhraseRecognised(PhraseRecognizedEventArgs args)
    {
        // Undoes any freeze made with timeScale 0, so the game runs again after the unload.
        Time.timeScale = 1;
        SceneManager.UnloadSceneAsync(sceneName);

    }

    private void OnDestroy()
    {
        recogniser.Dispose();
    }
}
