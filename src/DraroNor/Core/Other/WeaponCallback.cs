using DraroNor.Core.Weapon;

namespace DraroNor.Core.Other
{
    /// <summary>
    /// Told after a weapon has applied a new status.
    /// </summary>
    public interface WeaponCallback
    {
        void OnWeaponStatusChanged(BaseWeapon weapon);
    }
}
