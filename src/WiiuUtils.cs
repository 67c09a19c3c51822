// The console utilities namespace that SaveLoadManager.cs imports; the game uses nothing from it.
namespace WiiuUtils
{
}
