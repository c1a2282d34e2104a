/*
 * Records from a microphone and listens for a fixed set of Italian phrases, each mapped to an
 * action in a dictionary. A KeywordRecognizer built from the dictionary keys runs the matching
 * action, so Start must fill the dictionary before it builds the recognizer. Each frame the
 * squared peak of the newest samples becomes micLoudness, and maxReachedVolume holds the loudest
 * burst above the dead zone. Phrase actions fire bullets through FireBullet, raise the static
 * RequestToRespawn and Pause delegates, quit the application, or raise EventManager delegates for
 * swearing and for prayer steps, which must come in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Windows.Speech;

public class VoiceRecognition : MonoBehaviour
{
    public System.Action<BulletType> FireBullet;
    public static System.Action RequestToRespawn;
    public static System.Action Pause;
    private float time = 1;

    private AudioSource padreNostro;
    Dictionary<string, System.Action> keywords = new Dictionary<string, System.Action>();
    private int keywordsIndex;
    /// <summary>
    /// Last accepted prayer step; -1 means none yet, so only step 0 can begin a sequence.
    /// </summary>
    private int prevIndex = -1;
    public float timer = 0;
    public float micLoudness;

    [Range(0, 1f)]
    public float volumeDeadZone;
    public float maxReachedVolume;

    AudioClip volumeClip = new AudioClip();
    private bool isInitialized;
    const int sampleWindow = 128;
    string deviceName;
    KeywordRecognizer keywordRecognizer;
    Microphone microphone;

    protected float fireTimer;

    void Start()
    {
        // Needs a scene object named PadreNostro with an AudioSource, which is played on every
        // prayer step.
        padreNostro = GameObject.Find("PadreNostro").GetComponent<AudioSource>();

        // The recognizer copies its phrase list from the dictionary keys, so keywords must be
        // registered first.
        KeywordsInit();
        InitMicrophone();
        isInitialized = true;

        InitRecognizer();
    }

    void Update()
    {
        micLoudness = Mathf.Abs(GetMaxLevel());

        // A new peak above the dead zone raises the maximum and cancels any pending reset.
        if(micLoudness> volumeDeadZone && maxReachedVolume < micLoudness)
        {
            maxReachedVolume = micLoudness;
            StopCoroutine("SetMaxToZero");
        }
        else if(micLoudness < volumeDeadZone && maxReachedVolume != 0)
        {
            // The coroutine is started by name so that the name-based StopCoroutine calls in the
            // other branches can cancel it.
            StartCoroutine("SetMaxToZero");
        }
        else
        {
            // Loud but not a new peak, or quiet with nothing to clear: drop any pending reset and
            // keep the maximum.
            StopCoroutine("SetMaxToZero");

        }

    }

    void InitMicrophone()
    {
        // Falls back to the first listed device; GetMaxLevel and StopMicrophone use the same name.
        if (deviceName == null)
            deviceName = Microphone.devices[0];
        // Records into a looping 100-second clip at 44100 Hz, so the write position wraps and
        // GetMaxLevel reads just behind it.
        volumeClip = Microphone.Start(deviceName, true, 100, 44100);
    }

    void StopMicrophone()
    {
        Microphone.End(deviceName);
    }

    private void InitRecognizer()
    {
        keywordRecognizer = new KeywordRecognizer(keywords.Keys.ToArray());
        keywordRecognizer.OnPhraseRecognized += KeywordRecogniserOnPhraseRecognised;
        keywordRecognizer.Start();

    }

    private void OnDestroy()
    {
        keywordRecognizer.Dispose();
        StopMicrophone();
    }

    float GetMaxLevel()
    {
        float max = 0;
        float[] waveData = new float[sampleWindow];
        // Reads a window behind the write head. At position 1000 the window starts at 871 and
        // covers samples 871 to 998.
        int micPosition = Microphone.GetPosition(deviceName) - (sampleWindow + 1);

        // Returns silence until enough samples lie behind the write head, including right after
        // the position wraps.
        if (micPosition < 0) return 0;
        volumeClip.GetData(waveData, micPosition);
        // Getting a peak on the last 128 samples
        for (int i = 0; i < sampleWindow; i++)
        {
            // Squaring makes negative and positive swings comparable: a sample of -0.6 gives 0.36.
            float wavePeak = waveData[i] * waveData[i];
            if (max < wavePeak)
            {
                max = wavePeak;
            }
        }

        return max;
    }

    void KeywordRecogniserOnPhraseRecognised(PhraseRecognizedEventArgs args)
    {
        System.Action keywordAction;

        //If the keyword recognised is in our dictionary, call that Action.
        if (keywords.TryGetValue(args.text, out keywordAction))
        {
            keywordAction();
        }
    }

    private void KeywordsInit()
    {
        // Dictionary.Add throws on a repeated phrase, so each phrase may be registered only once.
        keywords.Add("Amen", () =>
        {
            PrepareFireBullet(BulletType.Amen);
        });

        keywords.Add("Ave Maria", () =>
        {
            PrepareFireBullet(BulletType.AveMaria);
        });

        keywords.Add("Piena di grazia", () =>
        {
            PrepareFireBullet(BulletType.PienaDiGrazia);
        });

        keywords.Add("Il signore e con te", () =>
        {
            PrepareFireBullet(BulletType.SignoreConTe);
        });

        keywords.Add("Sempre sia lodato", () =>
        {
            PrepareFireBullet(BulletType.MachineGunBullet);
        });

        keywords.Add("Misericordia", () =>
        {
            PrepareFireBullet(BulletType.MuroFede);
        });

        // Respawn and pause requests go out through static delegates, so subscribers need no
        // reference to this component.
        keywords.Add("Alzati e cammina", () =>
        {
            Respawn();
        });

        keywords.Add("Aiutami Signore", () =>
        {
            TryPause();
        });

        keywords.Add("Andate in pace", () =>
        {
            Application.Quit();
        });

        // Each line of the prayer passes its position in the sequence.
        keywords.Add("Padre nostro", () =>
        {
            PreyNextStep(0);
        });

        keywords.Add("Che sei nei cieli", () =>
        {
            PreyNextStep(1);
        });

        keywords.Add("Sia santificato il tuo nome", () =>
        {
            PreyNextStep(2);
        });

        keywords.Add("E venga il tuo regno", () =>
        {
            PreyNextStep(3);
        });

        keywords.Add("Sia fatta la tua volonta", () =>
        {
            PreyNextStep(4);
        });

        // These phrases and Mannaggia raise OnSwearWord, while the three Porco/Porca phrases raise
        // OnProfanity.
        keywords.Add("Cazzo", () =>
        {
            EventManager.OnSwearWord();
        });

        keywords.Add("Minchia", () =>
        {
            EventManager.OnSwearWord();
        });

        keywords.Add("Merda", () =>
        {
            EventManager.OnSwearWord();
        });

        keywords.Add("Stronzo", () =>
        {
            EventManager.OnSwearWord();
        });

        keywords.Add("Porco demonio", () =>
        {
            EventManager.OnProfanity();
        });

        keywords.Add("Porco dio", () =>
        {
            EventManager.OnProfanity();
        });

        keywords.Add("Porca Madonna", () =>
        {
            EventManager.OnProfanity();
        });

        keywords.Add("Mannaggia", () =>
        {
            EventManager.OnSwearWord();
        });

    }

    /// <summary>
    /// Plays the sound for every step but reports only steps in order. Index 0 always restarts the
    /// sequence. After step 1, a 2 is reported, while a 3 is ignored and prevIndex stays 1.
    /// </summary>
    public void PreyNextStep(int index)
    {
        padreNostro.Play();
        if (index == 0)
        {
            EventManager.OnPrey(index);
            prevIndex = index;
        }
        else if(index - 1 == prevIndex)
        {
            EventManager.OnPrey(index);
            prevIndex = index;
        }
    }
    /// <summary>
    /// Clears the peak after half a second unless Update cancels it first.
    /// </summary>
    public IEnumerator SetMaxToZero()
    {
        yield return new WaitForSeconds(0.5f);
        maxReachedVolume =0;
    }

    private void PrepareFireBullet(BulletType bulletType)
    {
        // Stores the raw squared peak at the moment the phrase is recognized.
        micLoudness = GetMaxLevel();
        Debug.Log("Bullet type : "+bulletType);
        FireBullet?.Invoke(bulletType);
    }

    void FireAme()
    {
        Debug.Log("amen");
        StartCoroutine(FireAmeCor());
    }

    void Respawn()
    {
        RequestToRespawn?.Invoke();
    }

    /// <summary>
    /// Waits fireTimer seconds, then restarts itself while the held peak stays above the dead zone.
    /// </summary>
    IEnumerator FireAmeCor()
    {
        yield return new WaitForSeconds(fireTimer);

        StopCoroutine("FireAmeCor");
        if(maxReachedVolume > volumeDeadZone)
        {
            Debug.Log("amen");
            StartCoroutine(FireAmeCor());
        }
    }

    void TryPause()
    {
        Pause?.Invoke();
    }
}
