/*
 * Gives each tile number of GameTile an enum name, so a tile's number can be compared or switched
 * on as an E_TileIdx. Each value comes from the GameTile constant and is not written out here.
 */
namespace Assets.AssetsGearGauntlet.Scripts.Gameplay
{
    /// <summary>
    /// The tile numbers of a level file (GameTile.Idx), as each tile's InstantiateTile checks them.
    /// </summary>
    public enum E_TileIdx
    {
        WALL_TILE = GameTile.WALL_TILE,
        GATE_TILE = GameTile.GATE_TILE,
        FINISH_TILE = GameTile.FINISH_TILE,
        SAVE_TILE = GameTile.SAVE_TILE,
        BOOST_TILE = GameTile.BOOST_TILE,
        COLLECTIBLE_TILE = GameTile.COLLECTIBLE_TILE,
        CHRONO_TILE = GameTile.CHRONO_TILE,
        KEY_TILE = GameTile.KEY_TILE,
        LOCK_TILE = GameTile.LOCK_TILE,
        WARP_TILE = GameTile.WARP_TILE,
        ROTATE_TILE = GameTile.ROTATE_TILE,
        HURT_TILE = GameTile.HURT_TILE,
        SCENERY_TILE = GameTile.SCENERY_TILE,
        REVERSE_TILE = GameTile.REVERSE_TILE,
        TARGET_TILE = GameTile.TARGET_TILE,
        /// <summary>
        /// The value comes from RARE_COLLECTIBLE_TILE, whose words are in a different order.
        /// </summary>
        COLLECTIBLE_RARE_TILE = GameTile.RARE_COLLECTIBLE_TILE
    }
}
