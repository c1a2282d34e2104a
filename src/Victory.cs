/*
 * Listens for "Alleluia" from Start. When it is heard, sets timeScale back to 1 and loads
 * MenuScene in single mode, replacing every open scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;
public class Victory : MonoBehaviour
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
        recogniser = new KeywordRecognizer(keywords);
        recogniser.OnPhraseRecognized += KeywordRecogniserOnPhraseRecognised;
        recogniser.Start();
    }

    void KeywordRecogniserOnPhraseRecognised(PhraseRecognizedEventArgs args)
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("MenuScene");
    }

    private void OnDestroy()
    {
        // Releases the recogniser whenever this object is destroyed, including when the MenuScene
        // load replaces this scene.
        recogniser.Dispose();
    }
}
