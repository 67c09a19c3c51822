// The gameplay prefabs held in scene fields (the 16 tiles, damage text, explosion) and in Resources (the ranking board and its login checker), built in code and dormant until instantiated; and the scene's player.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class TilePrefabs
{
    /// <summary>
    /// Side length in world units of every tile collider built here. This covers both the trigger
    /// box on a Collision child and the solid box on a tile's root.
    /// </summary>
    public const float Cell = 0.48f;

    public static void RegisterResources()
    {
        PrefabRegistry.Register("wiiu/WiiURankingBoard", PrefabRegistry.Build(() =>
        {
            GameObject go = new GameObject("WiiURankingBoard");
            WUNA_Ranking ranking = go.AddComponent<WUNA_Ranking>();
            // The UI's ranking field is set to the WUNA_Ranking on the same object, so the link is
            // already part of the built board.
            go.AddComponent<WiiULeaderboardUI>().ranking = ranking;
            return go;
        }));
        PrefabRegistry.Register("wiiu/WiiULeaderboardLoginChecker", PrefabRegistry.Build(() =>
        {
            GameObject go = new GameObject("WiiULeaderboardLoginChecker");
            go.AddComponent<WiiULeaderboardLoginChecker>();
            return go;
        }));
    }

    /// <summary>
    /// Sets all sixteen tile prefab fields of the SceneLevelManager. Tiles given a collision type
    /// get a trigger child, while Wall, Lock and Target get a blocking box on the root instead, and
    /// Scenery gets neither.
    /// </summary>
    public static void Fill(SceneLevelManager slm)
    {
        // The extra callback runs before Tile's own Sprite call. Here Sprite creates the Sprite
        // child and the tk2dSprite goes on it; the later call finds that renderer and adds no
        // second one.
        slm.wallTilePrefab = Tile<WallTile>("WallTile", null, root =>
        {
            Solid(root);
            Sprite(root).gameObject.AddComponent<tk2dSprite>();
        });
        slm.saveTilePrefab = Tile<SaveTile>("SaveTile", typeof(SaveTileCollision));
        slm.finishTilePrefab = Tile<FinishTile>("FinishTile", typeof(FinishTileCollision));
        slm.boostTilePrefab = Tile<BoostTile>("BoostTile", typeof(BoostTileCollision));
        // Animated puts an Animator on the sprite child; Collectible, Gate, Reverse and Hurt are
        // the four tiles given one.
        slm.collectibleTilePrefab = Tile<CollectibleTile>("CollectibleTile", typeof(CollectibleTileCollision), Animated);
        slm.rareCollectibleTilePrefab = Tile<RareCollectibleTile>("RareCollectibleTile", typeof(RareCollectibleTileCollision));
        slm.gateTilePrefab = Tile<GateTile>("GateTile", typeof(GateTileCollision), Animated);
        slm.warpTilePrefab = Tile<WarpTile>("WarpTile", typeof(WarpTileCollision));
        slm.sceneryTilePrefab = Tile<SceneryTile>("SceneryTile", null, root => Sprite(root).gameObject.AddComponent<tk2dSprite>());
        slm.reverseTilePrefab = Tile<ReverseTile>("ReverseTile", typeof(ReverseTileCollision), Animated);
        slm.chronoTilePrefab = Tile<ChronoTile>("ChronoTile", typeof(ChronoTileCollision));
        slm.keyTilePrefab = Tile<KeyTile>("KeyTile", typeof(KeyTileCollision));
        slm.lockTilePrefab = Tile<LockTile>("LockTile", null, root => Solid(root));
        slm.targetTilePrefab = Tile<TargetTile>("TargetTile", null, root => Solid(root));
        slm.rotateTilePrefab = Tile<RotateTile>("RotateTile", typeof(RotateTileCollision));
        slm.hurtTilePrefab = Tile<HurtTile>("HurtTile", typeof(HurtTileCollision), Animated);
    }

    // A tile: its BaseTile on the root, a direct child with the collision script and its trigger, and a sprite below.
    private static GameObject Tile<T>(string name, Type collision, Action<GameObject> extra = null) where T : BaseTile
    {
        // Steps run in this order: the BaseTile subtype on the root, the optional Collision child,
        // the extra callback, then the sprite child, which Sprite reuses if extra already made it.
        return PrefabRegistry.Build(() =>
        {
            GameObject root = new GameObject(name);
            root.AddComponent<T>();
            if (collision != null)
            {
                // Child passes the collision script type to the GameObject constructor, so the
                // script is attached as the child is created, ahead of the BoxCollider2D.
                GameObject col = Child(root.transform, "Collision", collision);
                BoxCollider2D box = col.AddComponent<BoxCollider2D>();
                // A 0.48 by 0.48 square that is a trigger, so it reports overlaps rather than
                // blocking.
                box.size = new Vector2(Cell, Cell);
                box.isTrigger = true;
            }
            if (extra != null)
            {
                extra(root);
            }
            Sprite(root);
            return root;
        });
    }

    private static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // With worldPositionStays false the new object keeps its default local pose, so it sits at
        // its parent's origin.
        go.transform.SetParent(parent, false);
        return go;
    }

    private static SpriteRenderer Sprite(GameObject root)
    {
        // GetComponentInChildren also checks the root itself. A fresh tile has no renderer, so the
        // first call makes a child named Sprite and later calls return that one.
        SpriteRenderer sr = root.GetComponentInChildren<SpriteRenderer>();
        return sr != null ? sr : Child(root.transform, "Sprite", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
    }

    private static void Solid(GameObject root)
    {
        // Not a trigger, so this box blocks movement.
        root.AddComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
    }

    private static void Animated(GameObject root)
    {
        // Goes through Sprite, so it also creates the sprite child if none exists yet.
        Sprite(root).gameObject.AddComponent<Animator>();
    }

    public static GameObject DamageText()
    {
        return PrefabRegistry.Build(() =>
        {
            // Passing RectTransform to the constructor gives the object a RectTransform in place
            // of a plain Transform, as UI Text needs.
            GameObject go = new GameObject("DamageText", typeof(RectTransform));
            go.AddComponent<Text>();
            go.AddComponent<DamageText>();
            return go;
        });
    }

    public static GameObject Explosion()
    {
        return PrefabRegistry.Build(() =>
        {
            GameObject go = new GameObject("PlayerExplosion", typeof(ParticleSystem));
            go.AddComponent<KillExplosion>();
            return go;
        });
    }

    // The player: Rigidbody2D and collider on the root, the gear's Animator and renderer on a child, the trail first among its particle systems.
    public static Player Player(GameManagerRefresh gm)
    {
        // Unlike the other builders this is not wrapped in PrefabRegistry.Build; it creates the
        // player object directly.
        GameObject go = new GameObject("Player", typeof(Rigidbody2D), typeof(CircleCollider2D));
        Rigidbody2D body = go.GetComponent<Rigidbody2D>();
        // Zero gravity scale keeps the body from falling, and frozen rotation stops contacts from
        // spinning it.
        body.gravityScale = 0f;
        body.freezeRotation = true;
        // Radius 0.2 gives a 0.4 diameter, smaller than the 0.48 Cell.
        go.GetComponent<CircleCollider2D>().radius = 0.2f;
        Player player = go.AddComponent<Player>();
        GameObject gear = Child(go.transform, "Gear", typeof(SpriteRenderer), typeof(Animator));
        // spriteRenderer is the Gear child's renderer; the root has none.
        player.spriteRenderer = gear.GetComponent<SpriteRenderer>();
        // The Trail is stored in no field, and only its creation ahead of the four gate effects
        // gives it its place among the particle systems.
        Child(go.transform, "Trail", typeof(ParticleSystem));
        player.greenGateEffect = Child(go.transform, "GreenGateEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        player.blueGateEffect = Child(go.transform, "BlueGateEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        player.redGateEffect = Child(go.transform, "RedGateEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        player.yellowGateEffect = Child(go.transform, "YellowGateEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // boostAnimation receives the whole Boost GameObject, not its SpriteRenderer.
        player.boostAnimation = Child(go.transform, "Boost", typeof(SpriteRenderer));
        player.gameManager = gm;
        player.boostSpeed = 0f;
        return player;
    }
}
