/*
 * Declares a contract that exposes game data and controls its storage, saving and power-down, with
 * flags that enable saving and mark syncing.
 */
namespace Assets.AssetsGearGauntlet.Scripts.Gameplay
{
    public interface ISaveLoadManager
    {
        GameData GameData { get; }

        bool IsSaveEnabled { get; set; }
        bool IsSyncing { get; set; }

        void CreateStorage();
        void CorruptData();
        void SaveData();

        void PowerDown();
    }
}
