/*
 * Builds a fire wall out of flame children and deals damage over time to characters standing in
 * it. SetUpAttack places the first flame here; then SpreadTimer calls Spread every 0.1 seconds,
 * adding flames on both sides across the facing direction, twelve units further out each time.
 * Character contacts are kept in one list, each with its own damage timer and a count of
 * overlapping flames, and AttackUpdate hits each character every half second. Flames report back
 * through DestroyChild, and the wall object goes once spreading has ended and no flame remains.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FireWallParentAttack : ParentAttack 
{
    private bool attackComplete = false;

    private int childCount = 0;
    private int spreadCount = 0;
    private float curSpreadtimer = 0;
    /// <summary>
    /// This lifetime is handed to every flame by NewFlame.
    /// </summary>
    private float duration = 0;
    private Vector3 prevPosition;

    private float dotTickRate = 0.5f;

    public LayerMask rayLayerMask;

    List<CharacterInFire> charactersInFire = new List<CharacterInFire>();

    /// <summary>
    /// Distance multiplier: each spread step places flames 12 × fireIndex units from the centre.
    /// </summary>
    int fireIndex = 1;
    float spreadRate = 0.1f;

    void Update()
    {
        SpreadTimer();
        AttackUpdate();
    }

    public void InitiateFireWall(GameCharacter _gameCharacter, int _damage, AttackEffect[] _attackEffect, float duration)
    {
        // Duration has to be set before any flame is made, because NewFlame passes it to each
        // flame.
        this.duration = duration;
        Initialise(_gameCharacter, null, _damage, _gameCharacter.TeamId, _attackEffect, false);
    }

    public override void SetUpAttack()
    {
        // Two spread steps: with fireIndex 1 and then 2, the wall reaches 12 and 24 units on each
        // side, which is five flames at most counting the centre one.
        spreadCount = 2;
        fireIndex = 1;
        curSpreadtimer = spreadRate;

        NewFlame(transform.position);
    }

    void SpreadTimer()
    {
        if (curSpreadtimer > 0)
        {
            curSpreadtimer -= Time.deltaTime;
            if (curSpreadtimer <= 0)
            {
                curSpreadtimer = spreadRate;
                Spread();
            }
        }
    }

    void Spread()
    {
        if (spreadCount > 0 && !attackComplete)
        {
            spreadCount--;

            Vector2 curDir;
            RaycastHit2D hit;
            Vector3 prevPos = Vector3.zero;

            // Facing north or south spreads the wall west and east; any other facing spreads it
            // north and south.
            if (facingDirection == Direction.North || facingDirection == Direction.South)
            {
                curDir = DirectionHelper.DirectionToPoint(Direction.West);
                // A flame is placed only if nothing on the ray layers lies between the centre and
                // that spot, so an obstacle stops the spread on that side only.
                hit = Physics2D.Raycast(transform.position, curDir, 12 * fireIndex, rayLayerMask);
                if (!hit)
                {
                    prevPos = transform.position - new Vector3(12 * fireIndex, 0, 0); ;
                    NewFlame(prevPos);
                }

                curDir = DirectionHelper.DirectionToPoint(Direction.East);
                hit = Physics2D.Raycast(transform.position, curDir, 12 * fireIndex, rayLayerMask);
                if (!hit)
                {
                    prevPos = transform.position + new Vector3(12 * fireIndex, 0, 0); ;
                    NewFlame(prevPos);
                }
            }
            else
            {
                curDir = DirectionHelper.DirectionToPoint(Direction.North);
                hit = Physics2D.Raycast(transform.position, curDir, 12 * fireIndex, rayLayerMask);
                if (!hit)
                {
                    prevPos = transform.position + new Vector3(0, 12 * fireIndex, 0);
                    NewFlame(prevPos);
                }

                curDir = DirectionHelper.DirectionToPoint(Direction.South);
                hit = Physics2D.Raycast(transform.position, curDir, 12 * fireIndex, rayLayerMask);
                if (!hit)
                {
                    prevPos = transform.position - new Vector3(0, 12 * fireIndex, 0);
                    NewFlame(prevPos);
                }
            }

            fireIndex++;

            // Once both steps are used, the attack is marked complete, which lets DestroyChild
            // remove the parent when its last flame goes.
            if (spreadCount == 0)
            {
                attackComplete = true;
            }

        }
    }

    void NewFlame(Vector3 position)
    {
        GameObject newFlame = Instantiate(childAttackPrefab, position, Quaternion.identity);
        newFlame.GetComponent<ParentChildAttack>().Initiate(this);
        newFlame.GetComponent<FireWallChildAttack>().SetLifeTimer(duration);
        prevPosition = newFlame.transform.position;
        childCount++;
    }

    void AttackUpdate()
    {
        // Null entries go first, so the alive check on the next line never reads a destroyed
        // character.
        charactersInFire.RemoveAll(obj => obj.gameCharacter == null);
        charactersInFire.RemoveAll(obj => obj.gameCharacter.alive == false);

        for (int i = 0; i < charactersInFire.Count; i++)
        {
            charactersInFire[i].curTimer -= Time.deltaTime;
            if (charactersInFire[i].curTimer <= 0)
            {
                // New entries start with a timer of 0, so damage lands on the first update after
                // entering and then every 0.5 seconds.
                charactersInFire[i].curTimer = dotTickRate;
                DealAttack(charactersInFire[i].gameCharacter);
            }
        }
    }

    override public void OnTriggerEnter2D(Collider2D col)
    {
        if (attackEnabled)
        {
            if (col.tag == "Player" || col.tag == "Monster" || col.tag == "CharacterEntity")
            {
                charactersInFire.RemoveAll(obj => obj.gameCharacter == null);
                GameCharacter character = col.gameObject.GetComponent<GameCharacter>();
                // A team id of -1 hits every character; otherwise characters on the same team are
                // skipped.
                if (teamId != character.TeamId || teamId == -1)
                {
                    // A character already in the list that touches another flame only raises its
                    // overlap count, so the damage is not doubled.
                    int indexPos = charactersInFire.IndexOf(charactersInFire.Where(obj => obj.gameCharacter == character).FirstOrDefault());
                    if (indexPos == -1)
                    {
                        charactersInFire.Add(new CharacterInFire { gameCharacter = character, curTimer = 0f, overlaps = 1 });
                    }
                    else
                    {
                        charactersInFire[indexPos].overlaps++;
                    }
                }
            }
            else if (col.tag == "Block")
            {
                HitBlock(col.transform);
            }
            else if (col.tag == "Breakable")
            {
                HitBreakable(col.GetComponent<Breakable>());
            }
            else if (col.tag == "Attack")
            {
            }
        }
    }

    override public void OnTriggerExit2D(Collider2D col)
    {
        if (col != null)
        {
            if (col.tag == "Player" || col.tag == "Monster" || col.tag == "CharacterEntity")
            {
                GameCharacter gChar = col.GetComponent<GameCharacter>();
                if (gChar != null)
                {
                    int indexPos = charactersInFire.IndexOf(charactersInFire.Where(obj => obj.gameCharacter == gChar).FirstOrDefault());
                    // The entry goes only once the character has left every flame it touched.
                    if (indexPos != -1 && --charactersInFire[indexPos].overlaps <= 0)
                    {
                        charactersInFire.RemoveAt(indexPos);
                    }
                }
            }
        }
    }

    override public void DestroyChild(GameObject childObj)
    {
        Destroy(childObj);
        childCount--;
        // Both conditions are needed: flames can expire while spreading is still under way, and
        // the parent must stay alive to make new flames.
        if (attackComplete && childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }

    public class CharacterInFire
    {
        public GameCharacter gameCharacter;
        public float curTimer;
        public int overlaps;
    }
}
