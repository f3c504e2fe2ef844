// The dungeon's prefabs and the scene parts that build it (DungeonEnvironmentBuilder, DungeonAstarController, AstarPath).
using Pathfinding;
using UnityEngine;

public static partial class Prefabs
{
    // Layer of the solid dungeon pieces (walls, closed doors, chests, breakables, obelisks) that raycast masks stop at.
    public const int BlockLayer = 8;
}

public static partial class Scenes
{
    // Inspector data of the dungeon prefabs.
    const float NodeSize = 24f;                 // one dungeon node, in world units
    const float WallFaceHeight = 12f;           // solid upper part of a wall node (heroes stand 14 above a node's centre)
    const float DoorTriggerSize = 40f;          // a hero this close to a closed door gets its prompt
    const float ChestTriggerSize = 32f;
    const float ChestSize = 16f;
    const float BreakableSize = 14f;
    const float ExitTriggerSize = 20f;
    const float TrapSize = 20f;
    const float FlagTriggerSize = 16f;
    const int TileSpriteCount = 11 * 48;        // DungeonTile reads block*48 + tileIndex, blocks 0..10
    /// <summary>
    /// The count 26 covers the highest index: rune 5 plus 5 times team 3 is 20 + 5 = 25, so entries
    /// 0 to 25 are needed.
    /// </summary>
    const int RuneSpriteCount = 4 * 5 + 6;      // Obelisk reads rune i (0..5) + 5*team

    public static DungeonEnvironmentBuilder AddDungeon()
    {
        // The AstarPath component and the DungeonAstarController share this one scene object.
        GameObject astar = Build.Obj("AstarPath");
        astar.AddComponent<AstarPath>();
        Build.Add<DungeonAstarController>(astar);

        // The builder gets every dungeon prefab below through its fields and is returned, so the
        // caller receives it fully wired.
        DungeonEnvironmentBuilder builder = Build.Add<DungeonEnvironmentBuilder>(Build.Obj("DungeonEnvironmentBuilder"));
        // One prompt prefab is shared by the doors, the chest and both exits.
        GameObject prompt = InteractPrompt();
        builder.emptyTileObj = Sprite("EmptyTile");
        builder.dungeonTileSet = new DungeonTileSet
        {
            FloorTileObjs = new GameObject[] { Tile("FloorTile", 0) },
            FloorOverhangObjs = Tiles("FloorOverhang", true, "End", "Left", "Right", "Straight"),
            DoorObjs = new GameObject[]
            {
                Door("DoorHorizontal", prompt, -NodeSize * 0.5f, NodeSize * 1.5f - WallFaceHeight),
                Door("DoorVertical", prompt, NodeSize * 0.5f - WallFaceHeight, NodeSize * 0.5f)
            },
            DoorFloorObj = Tiles("DoorFloor", false, "North", "East", "South", "West"),
            DoorOverhangObjs = Tiles("DoorOverhang", true, "Left", "LeftCorner", "Right", "RightCorner"),
            DoorWallObj = new GameObject[] { Wall("DoorWallEast", WallFaceHeight), Wall("DoorWall", WallFaceHeight) },
            WallTopObjs = new GameObject[] { Wall("WallTop", WallFaceHeight) },
            WallHorizontalObjs = new GameObject[] { Wall("WallStraight", NodeSize), Wall("WallWestCorner", NodeSize), Wall("WallEastCorner", NodeSize) },
        };
        builder.chestObj = Chest(prompt);
        builder.breakableObj = Breakable();
        builder.zoneLightObjs = new GameObject[4];
        // (Team)i gives names for teams 0 to 3, so the array slot is the team number.
        for (int i = 0; i < 4; i++) builder.zoneLightObjs[i] = LightPrefab("ZoneLight " + (Team)i);
        builder.spearTrapObj = SpearTrap();
        GameObject[] bolts =
        {
            Prefabs.GargoyleProjectile(Trap.TrapType.Gargoyle_Fire), Prefabs.GargoyleProjectile(Trap.TrapType.Gargoyle_Poison),
            Prefabs.GargoyleProjectile(Trap.TrapType.Gargoyle_Shock), Prefabs.GargoyleProjectile(Trap.TrapType.Gargoyle_Cold)
        };
        // BuildTraps picks the slot by the wall the gargoyle hangs on (North, East, South, West);
        // each fires into the room, the opposite way.
        builder.gargoyleTrapObjs = new GameObject[]
        {
            GargoyleTrap(Direction.South, bolts), GargoyleTrap(Direction.West, bolts), GargoyleTrap(Direction.North, bolts), GargoyleTrap(Direction.East, bolts)
        };
        builder.ctfFlagObjs = new GameObject[4];
        for (int i = 0; i < 4; i++) builder.ctfFlagObjs[i] = CtfFlag(i);
        // Race flag ids start at 1, so flag n sits in slot n - 1.
        builder.raceFlagObjs = new GameObject[] { RaceFlag(1), RaceFlag(2), RaceFlag(3) };
        builder.obeliskObj = Obelisk();
        builder.witchesEyeObj = WitchesEye();
        builder.kingOfTheHillGoblinObj = Build.Prefab("KingOfTheHillGoblin");
        // The goblin gets its component on the root and its SpriteRenderer on a child named
        // "Sprite".
        Build.Add<KingOfTheHillGoblin>(builder.kingOfTheHillGoblinObj);
        Build.Prefab("Sprite", builder.kingOfTheHillGoblinObj.transform).AddComponent<SpriteRenderer>();
        builder.torchObjs = new TorchObject[]
        {
            new TorchObject { torchFacingObjs = new GameObject[] { Torch("South"), Torch("West"), Torch("North"), Torch("East") } }
        };
        // Slot 0 is the dungeon exit and slot 1 is the dugout portal, each with the shared prompt.
        builder.dungeonExitObj = new GameObject[] { Exit("DungeonExit", prompt), Exit("DugoutPortal", prompt) };
        return builder;
    }

    static GameObject Sprite(string name)
    {
        GameObject go = Build.Prefab(name);
        go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        return go;
    }

    // A tile prefab: a child "Tile" with the DungeonTile and its sprite sheet.
    static GameObject Tile(string name, int tileIndex)
    {
        GameObject go = Build.Prefab(name);
        // The DungeonTile and its renderer sit on the child, so colliders added to the root by
        // Block stay separate from the sprite.
        GameObject child = Build.Prefab("Tile", go.transform);
        DungeonTile tile = child.AddComponent<DungeonTile>();
        tile.tileIndex = tileIndex;
        tile.spriteRenderer = child.AddComponent<SpriteRenderer>();
        // The sprite array is sized to TileSpriteCount (11 * 48 = 528) before Blank.Fill is called
        // on the tile.
        tile.dungeonSprites = new Sprite[TileSpriteCount];
        Blank.Fill(tile);
        return go;
    }

    // One tile prefab per name, in the order given; wallBelow makes the upper part of the wall node under the tile solid.
    static GameObject[] Tiles(string prefix, bool wallBelow, params string[] names)
    {
        GameObject[] tiles = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // The tile index is the position in names, so for FloorOverhang, End is 0, Left 1,
            // Right 2 and Straight 3.
            tiles[i] = Tile(prefix + names[i], i);
            // Offset -(24 + 12) / 2 = -18 with height 12 spans -24 to -12. That is the upper half
            // of the node centred 24 below.
            if (wallBelow) Block(tiles[i], new Vector2(NodeSize, WallFaceHeight), new Vector2(0f, -(NodeSize + WallFaceHeight) * 0.5f));
        }
        return tiles;
    }

    // A wall tile solid over its upper height units.
    static GameObject Wall(string name, float height)
    {
        GameObject go = Tile(name, 0);
        // The offset (NodeSize - height) / 2 puts the block against the top edge. Height 12 gives
        // offset 6, covering 0 to 12, and height 24 gives offset 0, covering the whole node.
        Block(go, new Vector2(NodeSize, height), new Vector2(0f, (NodeSize - height) * 0.5f));
        return go;
    }

    // A solid collider tagged "Block" on the block layer.
    static BoxCollider2D Block(GameObject go, Vector2 size, Vector2 offset, string tag = "Block")
    {
        // The block is a child object so it can carry its own tag and layer while the parent keeps
        // its trigger, tag and components.
        GameObject child = Build.Prefab("Block", go.transform);
        child.tag = tag;
        // Putting the block on BlockLayer is what lets raycasts masked to that layer stop at it.
        child.layer = Prefabs.BlockLayer;
        BoxCollider2D box = child.AddComponent<BoxCollider2D>();
        box.size = size;
        box.offset = offset;
        return box;
    }

    static BoxCollider2D Trigger(GameObject go, float size)
    {
        // The trigger goes on the object itself, not a child, and is a square of side size centred
        // on the object.
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(size, size);
        return box;
    }

    // The "press A" prompt over an interactive object.
    static GameObject InteractPrompt()
    {
        GameObject go = Build.Prefab("InteractPrompt");
        // The RectTransform is added before the UI Image that uses it.
        go.AddComponent<RectTransform>();
        go.AddComponent<UnityEngine.UI.Image>().sprite = Blank.Sprite();
        go.AddComponent<InteractiveObjectGui>();
        return go;
    }

    // A closed door, solid from bottom to top (relative to its centre): a door between east and west up to the wall face
    // above it, a door between north and south like the wall faces beside it.
    static GameObject Door(string name, GameObject prompt, float bottom, float top)
    {
        GameObject go = Tile(name, 0);
        Build.Add<Door>(go).interactGuiPrefab = prompt;
        Trigger(go, DoorTriggerSize);
        // The height is top - bottom and the centre is (top + bottom) / 2, so the block covers
        // exactly bottom to top.
        Block(go, new Vector2(NodeSize, top - bottom), new Vector2(0f, (top + bottom) * 0.5f));
        return go;
    }

    static GameObject Chest(GameObject prompt)
    {
        GameObject go = Build.Prefab("Chest");
        go.tag = "Chest";
        Chest chest = Build.Add<Chest>(go);
        chest.interactGuiPrefab = prompt;
        chest.spriteRenderer = go.AddComponent<SpriteRenderer>();
        Trigger(go, ChestTriggerSize);
        // The chest's solid block keeps the tag "Chest" rather than "Block", matching the root's
        // tag.
        Block(go, new Vector2(ChestSize, ChestSize), Vector2.zero, "Chest");
        return go;
    }

    static GameObject Breakable()
    {
        GameObject go = Build.Prefab("Breakable");
        go.tag = "Breakable";
        // A breakable sets the block layer and a solid 14 by 14 collider on its root instead of
        // using Block. That way the collider keeps the "Breakable" tag and sits on the same object
        // as the Breakable component.
        go.layer = Prefabs.BlockLayer;
        Breakable breakable = go.AddComponent<Breakable>();
        breakable.spriteRenderer = go.AddComponent<SpriteRenderer>();
        breakable.breakableSprites = new Sprite[2];
        Blank.Fill(breakable);
        // This collider is not a trigger, so it is solid.
        go.AddComponent<BoxCollider2D>().size = new Vector2(BreakableSize, BreakableSize);
        return go;
    }

    static GameObject Exit(string name, GameObject prompt)
    {
        GameObject go = Sprite(name);
        Build.Add<DungeonExit>(go).interactGuiPrefab = prompt;
        Trigger(go, ExitTriggerSize);
        return go;
    }

    static GameObject LightPrefab(string name)
    {
        GameObject go = Build.Prefab(name);
        go.AddComponent<Light>();
        return go;
    }

    static GameObject Torch(string facing)
    {
        GameObject go = Sprite("Torch" + facing);
        go.tag = "Torch";
        // The torch trigger is half a node, 12 units square.
        Trigger(go, NodeSize * 0.5f);
        GameObject flame = Build.Prefab("Flame", go.transform);
        flame.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        flame.AddComponent<Light>();
        return go;
    }

    static GameObject SpearTrap()
    {
        GameObject go = Build.Prefab("SpearTrap");
        Build.Add<SpearTrapEntity>(go);
        BoxCollider2D box = Trigger(go, TrapSize);
        // The spear trigger starts disabled, so it raises no trigger events until something
        // enables it.
        box.enabled = false;
        GameObject sprite = Build.Prefab("Spears", go.transform);
        sprite.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        sprite.AddComponent<Animator>();
        return go;
    }

    // bolts: the fire, poison, shock and cold projectiles.
    static GameObject GargoyleTrap(Direction facing, GameObject[] bolts)
    {
        GameObject go = Build.Prefab("GargoyleTrap" + facing);
        GargoyleTrapEntity trap = Build.Add<GargoyleTrapEntity>(go);
        trap.facingDirection = facing;
        GameObject sprite = Build.Prefab("Gargoyle", go.transform);
        sprite.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        trap.anim = sprite.AddComponent<Animator>();
        trap.pointLight = Build.Prefab("Light", go.transform).AddComponent<Light>();
        // Four colours are set, alongside the four projectile prefabs assigned below.
        trap.lightColours = new Color[] { new Color(1f, 0.5f, 0f, 1f), Color.cyan, Color.green, new Color(1f, 1f, 0f, 1f) };
        // Each bolt prefab passed in is shared by all four gargoyle facings, not copied per
        // gargoyle.
        trap.projFirePrefab = bolts[0];
        trap.projPoisonPrefab = bolts[1];
        trap.projShockPrefab = bolts[2];
        trap.projColdPrefab = bolts[3];
        return go;
    }

    static GameObject Particles(string name)
    {
        GameObject go = Build.Prefab(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    static GameObject[] TeamParticles(string name)
    {
        GameObject[] particles = new GameObject[4];
        // One particle object is built per team, indexed by team number 0 to 3.
        for (int i = 0; i < 4; i++) particles[i] = Particles(name + " " + (Team)i);
        return particles;
    }

    static GameObject CtfFlag(int teamId)
    {
        // The flag's name and its teamId come from the same index.
        GameObject go = Sprite("CtfFlag " + (Team)teamId);
        Flag flag = Build.Add<Flag>(go);
        flag.teamId = teamId;
        Trigger(go, FlagTriggerSize);
        flag.shadow = Sprite("Shadow");
        // Passing false keeps the shadow's local position, rotation and scale as they were built,
        // now relative to the flag.
        flag.shadow.transform.SetParent(go.transform, false);
        // Each capture-the-flag prefab builds its own four team particle objects, and so does each
        // race flag below.
        flag.spawnParticles = TeamParticles("FlagParticles");
        GameObject banner = Build.Prefab("Banner", go.transform);
        banner.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        banner.AddComponent<DynamicSprite>();
        return go;
    }

    static GameObject RaceFlag(int flagId)
    {
        GameObject go = Sprite("RaceFlag " + flagId);
        RaceFlag flag = Build.Add<RaceFlag>(go);
        flag.flagId = flagId;
        flag.spawnParticles = TeamParticles("RaceFlagParticles");
        Trigger(go, FlagTriggerSize);
        return go;
    }

    static GameObject Obelisk()
    {
        GameObject go = Build.Prefab("Obelisk");
        Obelisk obelisk = go.AddComponent<Obelisk>();
        obelisk.skull = Build.Prefab("Skull", go.transform).AddComponent<SpriteRenderer>();
        obelisk.runes = new SpriteRenderer[6];
        // The six rune renderers match rune indices 0 to 5 read with RuneSpriteCount.
        for (int i = 0; i < 6; i++) obelisk.runes[i] = Build.Prefab("Rune " + i, go.transform).AddComponent<SpriteRenderer>();
        obelisk.baseLight = Build.Prefab("Light", go.transform).AddComponent<Light>();
        obelisk.skullSprites = new Sprite[4];
        // The rune and skull arrays are sized before Blank.Fill runs on the obelisk.
        obelisk.runeSprites = new Sprite[RuneSpriteCount];
        obelisk.flamePrefabs = TeamParticles("ObeliskFlame");
        obelisk.lightColours = new Color[] { Color.red, Color.green, Color.cyan, new Color(0.6f, 0f, 1f, 1f) };
        Blank.Fill(obelisk);
        // The obelisk is solid over a 12 by 12 square centred on it.
        Block(go, new Vector2(NodeSize * 0.5f, NodeSize * 0.5f), Vector2.zero);
        return go;
    }

    static GameObject WitchesEye()
    {
        GameObject go = Sprite("WitchesEye");
        WitchesEye eye = go.AddComponent<WitchesEye>();
        eye.glow = Build.Prefab("Glow", go.transform).AddComponent<Light>();
        // The eye gets five sprite slots and, below, five light colours.
        eye.sprites = new Sprite[5];
        eye.particlePrefabs = new GameObject[] { Particles("EyeParticles") };
        eye.lightColours = new Color[] { Color.cyan, Color.red, Color.green, Color.cyan, new Color(0.6f, 0f, 1f, 1f) };
        Blank.Fill(eye);
        // The eye reuses the flag's trigger size of 16.
        Trigger(go, FlagTriggerSize);
        return go;
    }
}
