using Assets.AssetsGearGauntlet.Scripts.Gameplay;

namespace Assets.AssetsGearGauntlet.Scripts.Core
{
    /// <summary>
    /// The console's save manager: the file store of PCSaveLoadManager in the console's save folder
    /// (Application.persistentDataPath). LoadData reads the saved data, or creates it.
    /// </summary>
    public class WiiUSaveLoadManager : PCSaveLoadManager
    {
        public void LoadData()
        {
            CreateStorage();
        }
    }
}
