/// <summary>
/// Every bullet kind a spoken phrase can fire, plus None.
/// </summary>
public enum BulletType { AveMaria, Amen, PienaDiGrazia, SignoreConTe, MachineGunBullet, MuroFede, None }
