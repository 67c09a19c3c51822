/*
 * Holds one level's tile list and goals, and turns that list into scene objects. A caller first
 * runs LoadTiles or LoadExternalTiles, which replace CurrentLevelTiles along with World, Level and
 * the target values read from a deserialized GameTileContainer. The level is then built either
 * with GenerateLevel, which takes every prefab as a parameter, or with the GenerateLevelAsync
 * coroutine, which reads the prefabs from SceneLevelManager.Instance and spreads the work over
 * frames. Both builders map each tile's Idx to a prefab, parent the new object under the tiles
 * root, initialize it, and collect the objects near the origin in InitialScaleTiles. Only
 * LoadTiles appends the extra walls from ExtraWallsHack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;
using Assets.AssetsGearGauntlet.Scripts.Gameplay;

/// <summary>
/// A ScriptableObject, so Instantiate below is the inherited UnityEngine.Object method. Apart from
/// the references in InitialScaleTiles, the class keeps no scene objects of its own.
/// </summary>
public class LevelManager : ScriptableObject
{
    /// <summary>
    /// Set to false when GenerateLevelAsync starts and to true only after its loop ends, so code
    /// that runs the coroutine can poll it to know when every tile has been built. GenerateLevel
    /// never changes it.
    /// </summary>
    public bool asyncLoadingFinished;

    #region Properties
    /// <summary>
    /// Replaced with a new list on each load, so tiles from an earlier level never carry over. Both
    /// builders read it in order, and ExtraWallsHack appends to it.
    /// </summary>
    public List<GameTile> CurrentLevelTiles { get; set; }
    public String World { get; set; }
    public String Level { get; set; }
    /// <summary>
    /// The target values and World and Level are copied from the container on each load; the
    /// building code in this class does not read them.
    /// </summary>
    public int TargetTime { get; set; }
    public int TargetScore { get; set; }
    public int TargetAttempts { get; set; }
    public Vector2 StartPosition { get; set; }
    /// <summary>
    /// Rebuilt empty by each generate call, then filled with the objects whose position lies within
    /// twice the main camera's orthographic size of the world origin. For example, with
    /// orthographicSize 5 a tile counts if it is at most 10 units from the origin.
    /// </summary>
    public List<GameObject> InitialScaleTiles { get; set; }
    #endregion

    // Load tile types into memory once, to generate a level
    private void InitTileLists()
    {
        BaseTile.InitTiles();       // Load all different tile containers for level generation
    }

    // Load according tile data (from resources)
    public void LoadTiles(string pPath)
    {
        // A fresh list is made before the container's tiles are added, so calling LoadTiles twice
        // does not double the tiles.
        CurrentLevelTiles = new List<GameTile>();
        // LoadTiles reads through GameTileContainer.Deserialize while LoadExternalTiles uses
        // DeserializeExternal; apart from the extra walls, that is the only difference between the
        // two loaders.
        GameTileContainer lContainer = GameTileContainer.Deserialize(pPath);
        CurrentLevelTiles.AddRange(lContainer.GameTiles);

        World = lContainer.World;
        Level = lContainer.Level;
        TargetTime = lContainer.TargetTime;
        TargetScore = lContainer.TargetScore;
        TargetAttempts = lContainer.TargetAttempts;

        // Must run after the list is filled, because it appends to CurrentLevelTiles; the extra
        // walls sit at the end of the list, so both builders create them last.
        ExtraWallsHack(pPath);

        // Runs at the end of both loaders, once the tile list and targets are set.
        InitTileLists();
    }

    public void LoadExternalTiles(string pPath)
    {
        CurrentLevelTiles = new List<GameTile>();
        // Same steps as LoadTiles but with no ExtraWallsHack call, so a level read this way never
        // gets the extra walls, whatever its path.
        GameTileContainer lContainer = GameTileContainer.DeserializeExternal(pPath);
        CurrentLevelTiles.AddRange(lContainer.GameTiles);

        World = lContainer.World;
        Level = lContainer.Level;
        TargetTime = lContainer.TargetTime;
        TargetScore = lContainer.TargetScore;
        TargetAttempts = lContainer.TargetAttempts;

        InitTileLists();
    }

    // Create all game objects (meshes) for level
    public void GenerateLevel(GameObject pParent, 
                                GameObject pWallPrefab, 
                                GameObject pSavePrefab, 
                                GameObject pFinishPrefab, 
                                GameObject pBoostPrefab, 
                                GameObject pCollectiblePrefab,
                                GameObject pRareCollectiblePrefab, 
                                GameObject pGatePrefab,
                                GameObject pWarpTilePrefab, 
                                GameObject pSceneryTilePrefab, 
                                GameObject pReverseTilePrefab, 
                                GameObject pChronoTilePrefab, 
                                GameObject pKeyTilePrefab, 
                                GameObject pLockTilePrefab,
                                GameObject pTargetTile,
                                GameObject pRotateTile,
                                GameObject pHurtTile)
    {
        // Create a GameObject from 
        GameObject lInstantiatedObject = null;
        // Cache the new tile
        BaseTile lBaseTile = null;
        // Reset initial scaling tile cache
        InitialScaleTiles = new List<GameObject>();

        // Tiles are built in list order. An Idx that matches no case, or a case whose prefab is
        // null, leaves lInstantiatedObject null, and that tile is skipped without error.
        for (int i = 0; i < CurrentLevelTiles.Count; i++)
        {
            // Reset new instance
            lInstantiatedObject = null;
            // Reset new tile
            lBaseTile = null;

            // Create instances based on the tile ID
            switch (CurrentLevelTiles[i].Idx)
            {
                // Wall Tiles
                case (int)E_TileIdx.WALL_TILE:
                    if (pWallPrefab != null)
                    {
                        // Instantiate returns a UnityEngine.Object, hence the as GameObject cast;
                        // the copy must carry a BaseTile component for the set-up steps after the
                        // switch.
                        lInstantiatedObject = Instantiate(pWallPrefab) as GameObject;
                    }
                    break;
                // Save Tiles
                case (int)E_TileIdx.SAVE_TILE:
                    if (pWallPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pSavePrefab) as GameObject;
                    }
                    break;
                // Finish Tiles
                case (int)E_TileIdx.FINISH_TILE:
                    if (pFinishPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pFinishPrefab) as GameObject;
                    }
                    break;
                // Boost Tiles
                case (int)E_TileIdx.BOOST_TILE:
                    if (pBoostPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pBoostPrefab) as GameObject;
                    }
                    break;
                // Collectible Tiles
                case (int)E_TileIdx.COLLECTIBLE_TILE:
                    if (pCollectiblePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pCollectiblePrefab) as GameObject;
                    }
                    break;
                // Collectible Rare Tiles
                case (int)E_TileIdx.COLLECTIBLE_RARE_TILE:
                    if (pRareCollectiblePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pRareCollectiblePrefab) as GameObject;
                    }
                    break;
                // Gate Tiles
                case (int)E_TileIdx.GATE_TILE:
                    if (pGatePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pGatePrefab) as GameObject;
                    }
                    break;
                // Warp Tiles
                case (int)E_TileIdx.WARP_TILE:
                    if (pWarpTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pWarpTilePrefab) as GameObject;
                    }
                    break;
                // Reverse Tiles
                case (int)E_TileIdx.REVERSE_TILE:
                    if (pReverseTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pReverseTilePrefab) as GameObject;
                    }
                    break;
                // Scenery Tiles
                case (int)E_TileIdx.SCENERY_TILE:
                    if (pSceneryTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pSceneryTilePrefab) as GameObject;
                    }
                    break;
                // Chrono Tiles
                case (int)E_TileIdx.CHRONO_TILE:
                    if (pChronoTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pChronoTilePrefab) as GameObject;
                    }
                    break;
                // Key Tiles
                case (int)E_TileIdx.KEY_TILE:
                    if (pKeyTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pKeyTilePrefab) as GameObject;
                    }
                    break;
                // Lock Tiles
                case (int)E_TileIdx.LOCK_TILE:
                    if (pLockTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pLockTilePrefab) as GameObject;
                    }
                    break;
                // Target Tiles
                case (int)E_TileIdx.TARGET_TILE:
                    if (pTargetTile != null)
                    {
                        lInstantiatedObject = Instantiate(pTargetTile) as GameObject;
                    }
                    break;
                // Rotate Tiles
                case (int)E_TileIdx.ROTATE_TILE:
                    if (pRotateTile != null)
                    {
                        lInstantiatedObject = Instantiate(pRotateTile) as GameObject;
                    }
                    break;
                // Hurt Tiles
                case (int)E_TileIdx.HURT_TILE:
                    if (pHurtTile != null)
                    {
                        lInstantiatedObject = Instantiate(pHurtTile) as GameObject;
                    }
                    break;
            }

            // Test if the tile was initialized, not null
            if (lInstantiatedObject != null)
            {
                // Get the instantiated tile component
                lBaseTile = lInstantiatedObject.GetComponent<BaseTile>();
                // Set the parent
                lBaseTile.transform.parent = pParent.transform;

                // Pass in the local position and prefab index
                lBaseTile.InstantiateTile(CurrentLevelTiles[i]);
                // Initialize selected animator based on container registry
                lBaseTile.InitAnimator();
                // Remove existing editor collider (that was used for drag and dropping during level editing)
                lBaseTile.RemoveEditorCollision();

                // LEVEL 2 SAVE TILES HACK
                // Disable the wall tile component that is used to determine if the tiles is a save tile
                switch (CurrentLevelTiles[i].Idx)
                {
                    // This runs after InstantiateTile, InitAnimator and RemoveEditorCollision, so
                    // the WallTile or SceneryTile component is turned off only once the tile is
                    // fully set up. The wall and scenery prefabs are expected to carry these
                    // components.
                    case (int)E_TileIdx.WALL_TILE:
                        lBaseTile.GetComponent<WallTile>().enabled = false;
                        break;
                    case (int)E_TileIdx.SCENERY_TILE:
                        lBaseTile.GetComponent<SceneryTile>().enabled = false;
                        break;
                    default:
                        // All other tile types keep every component enabled.
                        break;
                }
                
                // If not outside camers bounds, add to initial buffer of size changing tiles (going from 0 to 1 scale)
                if (Vector3.Distance(lInstantiatedObject.transform.position, Vector3.zero) <= Camera.main.orthographicSize * 2)
                    InitialScaleTiles.Add(lInstantiatedObject);
            }
        }
    }

    // Create all game objects (meshes) for level
    public IEnumerator GenerateLevelAsync()
    {
        // Reset first so that a caller polling the flag does not see the value from an earlier run
        // while this build is in progress.
        asyncLoadingFinished = false;

        #region Variables
        // The parent and prefabs are read from SceneLevelManager.Instance once, when the coroutine
        // first runs, so that singleton must exist by then. The local names mirror the parameters
        // of GenerateLevel, and the per-tile code below uses them in the same way.
        GameObject pParent = SceneLevelManager.Instance.GameTilesParent;
        GameObject pWallPrefab = SceneLevelManager.Instance.wallTilePrefab;
        GameObject pSavePrefab = SceneLevelManager.Instance.saveTilePrefab;
        GameObject pFinishPrefab = SceneLevelManager.Instance.finishTilePrefab;
        GameObject pBoostPrefab = SceneLevelManager.Instance.boostTilePrefab;
        GameObject pCollectiblePrefab = SceneLevelManager.Instance.collectibleTilePrefab;
        GameObject pRareCollectiblePrefab = SceneLevelManager.Instance.rareCollectibleTilePrefab;
        GameObject pGatePrefab = SceneLevelManager.Instance.gateTilePrefab;
        GameObject pWarpTilePrefab = SceneLevelManager.Instance.warpTilePrefab;
        GameObject pSceneryTilePrefab = SceneLevelManager.Instance.sceneryTilePrefab;
        GameObject pReverseTilePrefab = SceneLevelManager.Instance.reverseTilePrefab;
        GameObject pChronoTilePrefab = SceneLevelManager.Instance.chronoTilePrefab;
        GameObject pKeyTilePrefab = SceneLevelManager.Instance.keyTilePrefab;
        GameObject pLockTilePrefab = SceneLevelManager.Instance.lockTilePrefab;
        GameObject pTargetTile = SceneLevelManager.Instance.targetTilePrefab;
        GameObject pRotateTile = SceneLevelManager.Instance.rotateTilePrefab;
        GameObject pHurtTile = SceneLevelManager.Instance.hurtTilePrefab;

        // Create a GameObject from 
        GameObject lInstantiatedObject = null;
        // Cache the new tile
        BaseTile lBaseTile = null;
        // Reset initial scaling tile cache
        InitialScaleTiles = new List<GameObject>();
        #endregion

        // Real time is used rather than scaled game time, so the frame budget still applies when
        // Time.timeScale is zero.
        double timeStamp = Time.realtimeSinceStartup;

        // The per-tile steps are the same as in GenerateLevel; only the yield check and the source
        // of the prefabs differ.
        for (int i = 0; i < CurrentLevelTiles.Count; i++)
        {
            // The check sits at the top of each pass: once more than 0.066 seconds have passed
            // since the last yield, the coroutine waits and restarts the clock. For example, if
            // each tile takes 0.01 seconds, passes 0 to 6 each see at most 0.06 seconds and build
            // their tile, and pass 7 sees 0.07 and yields before building. A single slow tile is
            // never split.
            if ((Time.realtimeSinceStartup - timeStamp) > 0.066)
            {
                Debug.Log("LevelManager: Yielding during loading");
                timeStamp = Time.realtimeSinceStartup;
                // Waiting for the end of the frame lets that frame render with the tiles built so
                // far before the loop carries on.
                yield return new WaitForEndOfFrame();
            }

            #region Instantiate Tile
            // Reset new instance
            lInstantiatedObject = null;
            // Reset new tile
            lBaseTile = null;

            // Create instances based on the tile ID
            switch (CurrentLevelTiles[i].Idx)
            {
                // Wall Tiles
                case (int)E_TileIdx.WALL_TILE:
                    if (pWallPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pWallPrefab) as GameObject;
                    }
                    break;
                // Save Tiles
                case (int)E_TileIdx.SAVE_TILE:
                    if (pWallPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pSavePrefab) as GameObject;
                    }
                    break;
                // Finish Tiles
                case (int)E_TileIdx.FINISH_TILE:
                    if (pFinishPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pFinishPrefab) as GameObject;
                    }
                    break;
                // Boost Tiles
                case (int)E_TileIdx.BOOST_TILE:
                    if (pBoostPrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pBoostPrefab) as GameObject;
                    }
                    break;
                // Collectible Tiles
                case (int)E_TileIdx.COLLECTIBLE_TILE:
                    if (pCollectiblePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pCollectiblePrefab) as GameObject;
                    }
                    break;
                // Collectible Rare Tiles
                case (int)E_TileIdx.COLLECTIBLE_RARE_TILE:
                    if (pRareCollectiblePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pRareCollectiblePrefab) as GameObject;
                    }
                    break;
                // Gate Tiles
                case (int)E_TileIdx.GATE_TILE:
                    if (pGatePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pGatePrefab) as GameObject;
                    }
                    break;
                // Warp Tiles
                case (int)E_TileIdx.WARP_TILE:
                    if (pWarpTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pWarpTilePrefab) as GameObject;
                    }
                    break;
                // Reverse Tiles
                case (int)E_TileIdx.REVERSE_TILE:
                    if (pReverseTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pReverseTilePrefab) as GameObject;
                    }
                    break;
                // Scenery Tiles
                case (int)E_TileIdx.SCENERY_TILE:
                    if (pSceneryTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pSceneryTilePrefab) as GameObject;
                    }
                    break;
                // Chrono Tiles
                case (int)E_TileIdx.CHRONO_TILE:
                    if (pChronoTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pChronoTilePrefab) as GameObject;
                    }
                    break;
                // Key Tiles
                case (int)E_TileIdx.KEY_TILE:
                    if (pKeyTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pKeyTilePrefab) as GameObject;
                    }
                    break;
                // Lock Tiles
                case (int)E_TileIdx.LOCK_TILE:
                    if (pLockTilePrefab != null)
                    {
                        lInstantiatedObject = Instantiate(pLockTilePrefab) as GameObject;
                    }
                    break;
                // Target Tiles
                case (int)E_TileIdx.TARGET_TILE:
                    if (pTargetTile != null)
                    {
                        lInstantiatedObject = Instantiate(pTargetTile) as GameObject;
                    }
                    break;
                // Rotate Tiles
                case (int)E_TileIdx.ROTATE_TILE:
                    if (pRotateTile != null)
                    {
                        lInstantiatedObject = Instantiate(pRotateTile) as GameObject;
                    }
                    break;
                // Hurt Tiles
                case (int)E_TileIdx.HURT_TILE:
                    if (pHurtTile != null)
                    {
                        lInstantiatedObject = Instantiate(pHurtTile) as GameObject;
                    }
                    break;
            }
            #endregion

            // Test if the tile was initialized, not null
            if (lInstantiatedObject != null)
            {
                // Get the instantiated tile component
                lBaseTile = lInstantiatedObject.GetComponent<BaseTile>();
                // Set the parent
                lBaseTile.transform.parent = pParent.transform;

                // Pass in the local position and prefab index
                lBaseTile.InstantiateTile(CurrentLevelTiles[i]);
                // Initialize selected animator based on container registry
                lBaseTile.InitAnimator();
                // Remove existing editor collider (that was used for drag and dropping during level editing)
                lBaseTile.RemoveEditorCollision();

                // LEVEL 2 SAVE TILES HACK
                // Disable the wall tile component that is used to determine if the tiles is a save tile
                switch (CurrentLevelTiles[i].Idx)
                {
                    case (int)E_TileIdx.WALL_TILE:
                        lBaseTile.GetComponent<WallTile>().enabled = false;
                        break;
                    case (int)E_TileIdx.SCENERY_TILE:
                        lBaseTile.GetComponent<SceneryTile>().enabled = false;
                        break;
                    default:
                        break;
                }

                // If not outside camers bounds, add to initial buffer of size changing tiles (going from 0 to 1 scale)
                if (Vector3.Distance(lInstantiatedObject.transform.position, Vector3.zero) <= Camera.main.orthographicSize * 2)
                    InitialScaleTiles.Add(lInstantiatedObject);
            }
        }
        // Reached only when the loop ends normally; if the coroutine is stopped early, the flag
        // stays false.
        asyncLoadingFinished = true;
    }

    //#############################
    //#############################
    //# BEGIN LEVEL 2 SAVE TILE ISSUE HACK

    private void ExtraWallsHack(string pPath)
    {
        // Only the last '/'-separated part of pPath is used, and it must parse as a whole integer.
        // For example, "Levels/2" gives "2" and so level 2, while "Levels/2.xml" fails the parse
        // and the method returns without changes. A path that uses backslashes stays as one part.
        string[] path = pPath.Split('/');
        Debug.Log(path[path.Length - 1]);
        int levelNumber = -1;
        // levelNumber starts at -1; when the parse fails, nothing is added.
        if (!int.TryParse(path[path.Length-1], out levelNumber))
        {
            return;
        }
        // Level 2 gets two extra wall tiles and level 5 gets three; every other number adds none.
        // Each new GameTile has only Idx, X and Y set, at fixed coordinates.
        if (levelNumber == 2)
        {
            // First wall
            GameTile lTemp = new GameTile();
            lTemp.Idx = (int)E_TileIdx.WALL_TILE;
            lTemp.X = 9f;
            lTemp.Y = 9f;
            CurrentLevelTiles.Add(lTemp);

            // Second wall
            lTemp = new GameTile();
            lTemp.Idx = (int)E_TileIdx.WALL_TILE;
            lTemp.X = 71f;
            lTemp.Y = 5f;
            CurrentLevelTiles.Add(lTemp);
        }
        else if (levelNumber == 5)
        {
            // First wall
            GameTile lTemp = new GameTile();
            lTemp.Idx = (int)E_TileIdx.WALL_TILE;
            // Written as zero minus an offset, which gives X = -2 and Y = -1.
            lTemp.X = 0f - 2.0f;
            lTemp.Y = 0f - 1.0f;
            CurrentLevelTiles.Add(lTemp);

            // Second wall
            lTemp = new GameTile();
            lTemp.Idx = (int)E_TileIdx.WALL_TILE;
            lTemp.X = 104f;
            lTemp.Y = 6f;
            CurrentLevelTiles.Add(lTemp);

            // Third wall
            lTemp = new GameTile();
            lTemp.Idx = (int)E_TileIdx.WALL_TILE;
            lTemp.X = 270f;
            lTemp.Y = 5f;
            CurrentLevelTiles.Add(lTemp);
        }
    }
    // # END LEVEL 2 SAVE TILE ISSUE HACK
    //###################################
    //###################################
}
