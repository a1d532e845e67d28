/// <summary>
/// Plain holder pairing a damage amount with a player flag.
/// </summary>
public class CarDamageInfo
{
    public float damage;
    public bool isPlayer;
}
