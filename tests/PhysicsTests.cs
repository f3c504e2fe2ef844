/*
 * Builds bare characters, walls and attack prefabs in code on a freshly loaded Splash scene. Short
 * waits then let physics run so the tests can check melee, charge and projectile hits. Spawn and
 * Obstacle configure each object's components first and then place it. Every character starts at
 * 100 health, so each damage assertion reads directly as 100 minus the hit.
 */
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    /// <summary>
    /// Obstacles are placed on this layer, and the charge tests use it as their only raycast layer,
    /// so characters never stop a charge.
    /// </summary>
    const int WallLayer = 8;

    // A character prefab as the hero and monster prefabs have it: body, box collider, audio, centre transform.
    static T Spawn<T>(string tag, int layer, int team, bool trigger, Vector3 at) where T : GameCharacter, new()
    {
        GameObject prefab = Build.Prefab(tag);
        prefab.tag = tag;
        prefab.layer = layer;
        // Components are added to the prefab before Instantiate, so the placed copy carries all of
        // them.
        T character = Build.Add<T>(prefab);
        character.TeamId = team;
        character.Health = 100;
        character.CharacterType = tag == "Monster" ? GameCharacter.GameCharacterType.Monster : GameCharacter.GameCharacterType.Player;
        character.characterCenterTransform = Build.Obj("Center", prefab.transform).transform;
        character.gameCharacterAudio = Build.Add<GameCharacterAudio>(prefab);
        prefab.AddComponent<Rigidbody2D>();
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.size = new Vector2(12, 12);
        // In these tests monsters are triggers and the hero is solid.
        box.isTrigger = trigger;
        return Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<T>();
    }

    // A wall-sized obstacle as the dungeon builds them.
    static GameObject Obstacle(string name, string tag, Vector3 at, bool trigger)
    {
        GameObject go = Build.Obj(name);
        go.tag = tag;
        go.layer = WallLayer;
        go.transform.position = at;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        // An obstacle is 16 wide and 8 tall, so one centred at y -30 has its top face at -26.
        box.size = new Vector2(16, 8);
        box.isTrigger = trigger;
        return go;
    }

    static void Fresh()
    {
        // Loading Splash gives an empty scene; the data is cleared and the seed fixed so that
        // earlier tests leave nothing behind.
        Host.Load("Splash");
        ApplicationData.CurrentGameData = null;
        UnityEngine.Random.seed = 1;
    }

    [Fact]
    public void MeleeAttackHurtsTheOverlappingMonsterOfTheOtherTeamOnce()
    {
        Fresh();
        // The hero at x -50 is well outside the attack box. That box spans x -2 to 14, so it
        // overlaps only the monster, whose box spans x -6 to 6.
        GameCharacter hero = Spawn<GameCharacter>("Player", 18, 0, false, new Vector3(-50, 0, 0));
        GameCharacter monster = Spawn<GameCharacter>("Monster", 23, 1, true, Vector3.zero);
        GameObject prefab = Build.Prefab("MeleeAttack");
        Build.Add<MeleeAttack>(prefab);
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(16, 16);
        AttackBase attack = Object.Instantiate(prefab, new Vector3(6, 0, 0), Quaternion.identity).GetComponent<AttackBase>();
        // The attack deals 5 damage for team 0, so it can hit the team 1 monster.
        attack.Initialise(hero, hero.GetComponent<Collider2D>(), 5, 0);

        // Half a second covers many physics steps, yet health falls only from 100 to 95, so the
        // monster is hit once.
        Host.Run("wait 0.5");
        Assert.Equal(95, monster.Health);
        Assert.Equal(100, hero.Health);
        // The attack object has destroyed itself by now; Unity's == reports that as null.
        Assert.True(attack == null);
    }

    [Fact]
    public void ChargeStopsAtTheNearestWallAndSparesTheMonsterBehindIt()
    {
        Fresh();
        PlayerHero hero = Spawn<PlayerHero>("Player", 18, 0, false, Vector3.zero);
        hero.Damage = 10;
        AbilityCharge charge = Build.Add<AbilityCharge>(Build.Obj("Charge", hero.transform));
        charge.chargeLayerMask = new LayerMask { value = 1 << WallLayer };
        charge.attackObj = Build.Prefab("ChargeAttack");
        Build.Add<AttackBase>(charge.attackObj);
        BoxCollider2D box = charge.attackObj.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(16, 16);
        charge.Initiate(hero, 1);
        GameCharacter inPath = Spawn<GameCharacter>("Monster", 23, 1, true, new Vector3(0, -12, 0));
        GameCharacter behindWall = Spawn<GameCharacter>("Monster", 23, 1, true, new Vector3(0, -38, 0));
        // Only the nearer wall should stop the charge. The hero's 12-unit box has a half-height of
        // 6, so stopping at the wall's top face at -26 leaves the hero's centre at -20.
        Obstacle("Wall", "Block", new Vector3(0, -30, 0), false);
        Obstacle("FarWall", "Block", new Vector3(0, -50, 0), false);

        // Time passes before the cast, and CastAbility must report that it fired.
        Host.Run("wait 0.1");
        Assert.True(charge.CastAbility());
        Host.Run("wait 0.3");
        Assert.Equal(-20f, hero.transform.position.y, 2);
        Assert.Equal(89, inPath.Health);
        // The monster at -38 sits beyond the wall's top face at -26, so the stopped charge never
        // reaches it.
        Assert.Equal(100, behindWall.Health);
        // Movement is unlocked again once the charge ends.
        Assert.False(hero.lockMovement);
    }

    // The code relies on Raycast giving only the first hit: a Breakable in front hides the obstacle behind it.
    [Fact]
    public void ChargeRunsItsFullLengthWhenABreakableIsTheFirstHit()
    {
        Fresh();
        PlayerHero hero = Spawn<PlayerHero>("Player", 18, 0, false, Vector3.zero);
        AbilityCharge charge = Build.Add<AbilityCharge>(Build.Obj("Charge", hero.transform));
        charge.chargeLayerMask = new LayerMask { value = 1 << WallLayer };
        charge.attackObj = Build.Prefab("ChargeAttack");
        Build.Add<AttackBase>(charge.attackObj);
        charge.Initiate(hero, 1);
        // The crate and the pillar are both triggers on the wall layer; the crate's Breakable
        // component and tag are what differ.
        Build.Add<Breakable>(Obstacle("Crate", "Breakable", new Vector3(0, -14, 0), true));
        Obstacle("Pillar", "Untagged", new Vector3(0, -30, 0), true);

        Host.Run("wait 0.1");
        charge.CastAbility();
        Host.Run("wait 0.3");
        // -48 is the charge's uncut length; the pillar at -30 does not shorten it.
        Assert.Equal(-48f, hero.transform.position.y, 2);
    }

    // A shot that hits every team (-1) still passes through its own attacker's collider.
    [Fact]
    public void ProjectileIgnoresItsAttackersColliderAndHitsTheNextCharacter()
    {
        Fresh();
        // The shooter spawns at the origin, and the shot is instantiated there too, overlapping
        // the shooter.
        GameCharacter shooter = Spawn<GameCharacter>("Monster", 23, 1, true, Vector3.zero);
        GameCharacter other = Spawn<GameCharacter>("Monster", 23, 1, true, new Vector3(0, 30, 0));
        GameObject prefab = Build.Prefab("Projectile");
        Build.Add<ProjectileAttack>(prefab);
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(4, 4);
        AttackBase shot = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<AttackBase>();
        // Team -1 makes the shot hit every team; passing the shooter's collider is what spares the
        // shooter.
        shot.Initialise(GameCharacter.EntityDamageType.SpikeTrap, Direction.North, shooter.GetComponent<Collider2D>(), 5, -1);

        Host.Run("wait 0.3");
        Assert.Equal(100, shooter.Health);
        Assert.Equal(95, other.Health);
        Assert.True(shot == null);
    }
}
