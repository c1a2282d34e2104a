/*
 * Fills a power-up slider as prey and enemy-death events arrive, raises the filled event once the
 * slider is full, and empties it when the power-up is consumed. The event subscriptions exist only
 * while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

public class Bar : MonoBehaviour
{
    public float timeBeforeMultiplierReset;

    [Range(0, 1)]
    public float AmountPowerUpOnPrey;

    public float multiplier;

    public Slider powerUpBar;
    private float currentAmount;

    private void OnEnable()
    {
        if (powerUpBar == null)
        {
            powerUpBar = GetComponent<Slider>();
        }

        EventManager.OnPrey += TakePowerUp;
        EventManager.OnEnemyDeath += TakePowerUp;
        EventManager.OnPowerUpConsume += OnPowerUpConsume;
    }

    private void OnDisable()
    {
        EventManager.OnPrey -= TakePowerUp;
        EventManager.OnEnemyDeath -= TakePowerUp;
        EventManager.OnPowerUpConsume -= OnPowerUpConsume;
    }

    public void TakePowerUp(float amount)
    {
        if (powerUpBar.value < 1)
        {
            // Each event adds a fixed amount plus the scaled event value. For example, 0.1 + 2 ×
            // 0.05 gives 0.2 per event.
            currentAmount += AmountPowerUpOnPrey + multiplier * amount;
            powerUpBar.value = currentAmount;
        }
        else
        {
            // Once the bar is full, every later event fires the filled event again until the
            // consume event resets the bar.
            powerUpBar.value = 1;
            EventManager.OnPowerUpFilled();
        }
    }

    private void OnPowerUpConsume()
    {
        powerUpBar.value = 0;
        currentAmount = 0;
    }
}
