// The menu's background arena: MenuDungeonController builds an open dungeon where monsters from the zones and portals fight each other.
using UnityEngine;

public static partial class Scenes
{
    public static MenuDungeonController AddMenuArena()
    {
        AddDungeon();
        AddCharacterAtlas();
        AddAISpawn();
        Build.Add<CameraShake>(AddCamera().gameObject);
        AddCombatText();
        // Breakables drop through it; with no game data, nothing drops.
        Build.Add<ItemDropController>(Build.Obj("ItemDropController"));
        return Build.Add<MenuDungeonController>(Build.Obj("MenuDungeon"));
    }

    // Floating damage numbers (tagged CombatText: MenuDungeonController removes them with the arena).
    public static void AddCombatText()
    {
        CombatTextController combat = Build.Add<CombatTextController>(Build.Obj("CombatTextController"));
        combat.textColours = new[] { new Color(1f, 1f, 1f, 1f), Color.yellow, Color.red, new Color(1f, 0f, 1f, 1f), Color.green, Color.yellow };
        combat.teamTextColours = Prefabs.TeamColours();
        combat.regularSize = Prefabs.TextRegular;
        combat.largeSize = Prefabs.TextLarge;
        combat.giantSize = Prefabs.TextGiant;
        combat.mainCanvas = Canvas().GetComponent<Canvas>();
        combat.debugTextTransform = Build.Obj("DebugText", combat.transform);
        combat.combatTextPrefab = Build.Prefab("CombatText");
        combat.combatTextPrefab.tag = "CombatText";
        combat.combatTextPrefab.AddComponent<RectTransform>();
        combat.combatTextPrefab.AddComponent<UnityEngine.UI.Text>();
        Build.Add<CombatText>(combat.combatTextPrefab);
    }
}
