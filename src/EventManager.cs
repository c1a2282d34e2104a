/*
 * Global static delegate fields that any script can subscribe to and raise. VoiceRecognition
 * raises the swear-word, profanity and prayer-step delegates, and the float variants pass a value
 * such as the step index.
 */
using UnityEngine;

public static class EventManager
{
    public delegate void OnTrigger();
    public delegate void OnTriggerFloat(float index);

    public static OnTrigger OnInNomeDiDio;
    public static OnTrigger OnProfanity;
    public static OnTrigger OnSwearWord;

    public static OnTrigger OnPowerUpFilled;
    public static OnTrigger OnPowerUpConsume;
    public static OnTrigger OnPlayerDeath;

    public static OnTriggerFloat OnPrey;
    public static OnTriggerFloat OnEnemyDeath;
    public static OnTriggerFloat OnHealthUpdate;


}
