/*
 * Tracks the player's health, starting at 3. Points are lost on trigger contact with Bullet- or
 * Monster-tagged colliders and on EventManager.OnSwearWord, and each loss is published through
 * OnHealthUpdate unless shield is set. DoDeath hides the player, spawns an explosion and, after
 * 1.8 s, raises OnPlayerDeath and freezes time. Every collider entering the trigger is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlayerHealth : MonoBehaviour
{
    public int damage;
    private int currentHealth;
    private int maxHealth = 3;
    private bool isDead;

    private string bulletTag = "Bullet";

    private string enemyTag = "Monster";

    public bool shield { get; set; }

    public Animation hitAnimation;

    private void OnEnable()
    {
        EventManager.OnSwearWord += TakeDamage;
    }

    private void OnDisable()
    {
        EventManager.OnSwearWord -= TakeDamage;
    }
    private void Start()
    {
        InitHealth();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == bulletTag)
        {
            // The damage comes from the entering object's Bullet component, so Bullet-tagged
            // objects need one.
            TakeDamage(other.GetComponent<Bullet>().damage);
            Debug.Log(other.name);

        }
        else if (other.tag == enemyTag)
        {
            TakeDamage(damage);
            Debug.Log(other.name);
        }
        // Death is checked after every trigger, even while shielded, so health already at 0 or
        // below starts DoDeath on the next contact, once.
        if (currentHealth <= 0 && !isDead)
        {
            StartCoroutine(DoDeath());
        }
        Destroy(other.gameObject);
    }
    private void InitHealth()
    {
        currentHealth = maxHealth;
    }

    /// <summary>
    /// The OnSwearWord handler plays the hit animation and subtracts the damage field.
    /// </summary>
    private void TakeDamage()
    {
        if (shield)
            return;

        hitAnimation.Play();
        currentHealth -= damage;

        EventManager.OnHealthUpdate.Invoke(currentHealth);
    }


    /// <summary>
    /// The trigger path plays no hit animation and subtracts the amount it is given.
    /// </summary>
    private void TakeDamage(int damage)
    {
        if (shield)
            return;

        currentHealth -= damage;

        EventManager.OnHealthUpdate.Invoke(currentHealth);
    }


    IEnumerator DoDeath()
    {
        isDead = true;
        Instantiate(Resources.Load("Explosion"), transform.position, transform.rotation);
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = false;
        }
        // WaitForSeconds uses scaled time, so it finishes before timeScale is set to 0 below.
        yield return new WaitForSeconds(1.8f);
        EventManager.OnPlayerDeath.Invoke();
        // timeScale 0 pauses all scaled time until another script sets it back to 1.
        Time.timeScale = 0;
    }
}
