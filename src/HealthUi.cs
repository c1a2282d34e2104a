/*
 * Shows one of three child objects as the health display and switches it whenever
 * EventManager.OnHealthUpdate reports a value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HealthUi : MonoBehaviour
{
    Transform[] healthBarStages;
    private void Awake()
    {
        healthBarStages = new Transform[3];
        for (int i = 0; i < healthBarStages.Length; i++)
        {
            healthBarStages[i] = transform.GetChild(i);
        }
    }
    private void OnEnable()
    {
        EventManager.OnHealthUpdate += OnHealthUpdate;
    }

    private void OnDisable()
    {
        EventManager.OnHealthUpdate -= OnHealthUpdate;
    }

    /// <summary>
    /// Negative values are ignored and zero hides every stage; otherwise the child at index
    /// (int)health is shown, so 2 shows the third child.
    /// </summary>
    private void OnHealthUpdate(float health)
    {
        if (health < 0) return;

        ResetStages();

        if (health != 0)
            healthBarStages[(int)health].gameObject.SetActive(true);
    }

    private void ResetStages()
    {
        foreach (Transform t in healthBarStages)
        {
            t.gameObject.SetActive(false);
        }
    }
}
