using System;

/// <summary>
/// A weapon's enchant stats (B1Weapon.EnchantInfo). The enchant values are read from
/// ItemEnchantTable instead, so no field of it is read.
/// </summary>
[Serializable]
public class B1BulletEnchantStat
{
}
