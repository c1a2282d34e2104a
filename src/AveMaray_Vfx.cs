/*
 * Shows up to three layered effect objects according to a stored level. SetLevel has to be called
 * before the object is enabled, because OnEnable reads the level only at that moment. Disabling
 * hides all three again.
 */
using UnityEngine;

public class AveMaray_Vfx : MonoBehaviour
{
    public GameObject level1;
    public GameObject level2;
    public GameObject level3;

    private int currentLevel;

    private void OnEnable()
    {
        // Turns on one object per level step. A level of 2 turns on level1 and level2, values
        // above 3 act like 3, and zero or negative shows nothing.
        for (int i = 0; i < currentLevel; i++)
        {
            if (i == 0)
            {
                level1.SetActive(true);
            }
            else if (i == 1)
            {
                level2.SetActive(true);
            }
            else if (i == 2)
            {
                level3.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        ResetVfx();
    }

    public void SetLevel(int level)
    {
        currentLevel = level;
    }

    private void ResetVfx()
    {
        level1.SetActive(false);
        level2.SetActive(false);
        level3.SetActive(false);
    }
}
