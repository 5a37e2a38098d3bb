/*
 * Detail levels for a player profile, from Full down to weapon and armor only.
 */
namespace MysticCrusade.StatusMenu
{
    public enum ProfileDetail
    {
        Full, HPMPLevel, HPMPLevelSmall, WeaponArmor
    }
}
