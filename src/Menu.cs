/*
 * Runs the title screen. On start it plays the instruction intro and listens for a single spoken
 * keyword through Windows speech recognition. When the word is heard it plays the instruction and
 * background animations and a sound, then after eight seconds loads the splash screen on top. The
 * recognizer is disposed when the object is destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;

#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

public class Menu : MonoBehaviour
{
    private KeywordRecognizer recogniser;
    private string[] keywords = { "Alleluia" };
    public Animation[] backgrouns;
    public Animation instructions;
    public SceneController sceneController;
    public AudioSource hallelijah;

    private void Start()
    {
        InitRecognizer();
        instructions.Play("InstructionIn");
    }

    private IEnumerator InNomeDiDioCoroutine()
    {
        hallelijah.Play();

        yield return new WaitForSeconds(8);
        // Loading additively keeps this scene loaded underneath the splash screen.
        SceneManager.LoadSceneAsync("SplashScreen", LoadSceneMode.Additive);
    }

    private void InitRecognizer()
    {
        recogniser = new KeywordRecognizer(keywords);
        recogniser.OnPhraseRecognized += KeywordRecogniserOnPhraseRecognised;
        recogniser.Start();
    }

    /// <summary>
    /// Each recognition starts the animations and a fresh coroutine, so saying the word twice
    /// schedules two splash loads.
    /// </summary>
    private void KeywordRecogniserOnPhraseRecognised(PhraseRecognizedEventArgs args)
    {
        instructions.Play();

        foreach (var background in backgrouns)
        {
            background.Play();
        }

        StartCoroutine(InNomeDiDioCoroutine());
    }

    private void OnDestroy()
    {
        recogniser.Dispose();
    }
}
