/*
 * Shield power-up: Shoot reports the power-up as used, sets the player's shield and shows the
 * first child for lifeTime seconds, then clears both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MuroDellaFede : Bullet
{
    public void Shoot(PlayerHealth playerHealth)
    {
        EventManager.OnPowerUpConsume.Invoke();
        playerHealth.shield = true;
        // A second Shoot restarts the full lifeTime instead of running two timers.
        StopAllCoroutines();
        StartCoroutine(ActivateShield(playerHealth));
    }

    private IEnumerator ActivateShield(PlayerHealth playerHealth)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(lifeTime);
        playerHealth.shield = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }


    
}
