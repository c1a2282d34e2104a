/*
 * A Weapon whose Fire override does nothing, so firing is driven from outside; IncreaseChargedHit
 * only raises a private counter.
 */
using UnityEngine;
using UnityEngine.Windows.Speech;

public class PlayerWeapon : Weapon
{
    public string aimHorizontalAxis;
    public string aimVerticalAxis;

    int powerIndex;

    public override void Fire()
    {
        //Inputs comes from events
    }

    public void IncreaseChargedHit()
    {
        powerIndex++;
    }


}
