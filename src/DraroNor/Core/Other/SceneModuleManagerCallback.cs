namespace DraroNor.Core.Other
{
    /// <summary>
    /// The game manager's side of the arena: it turns weapon and prop changes into sync strings.
    /// </summary>
    public interface SceneModuleManagerCallback
    {
        void OnWeaponStatusChanged();
        void OnDynamicPropSyncChanged(DynamicPropGroup group);
    }
}
