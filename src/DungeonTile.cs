/*
 * Chooses the sprite a single dungeon tile shows from a sheet that stores one block of 48 sprites
 * per set. The block comes from the dungeon type, and the offset within the block comes from
 * tileIndex.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class DungeonTile : MonoBehaviour {

	public int tileIndex;

	public Texture2D dungeonTilesTexture;

	[SerializeField, HideInInspector] public Sprite[] dungeonSprites;

	public SpriteRenderer spriteRenderer;

	[HideInInspector] public Dungeon.Type curDungeonType;

	public void SetDungeonTileType ( Dungeon.Type _dType ) {
		curDungeonType = _dType;
		int dungeon = 0;
		switch( _dType ) {
			
			case Dungeon.Type.Prime: {
				dungeon = 6;
				break;
			}
			
			case Dungeon.Type.Tomb: {
				dungeon = 3;
				break;
			}
			
			case Dungeon.Type.Demonic: {
				dungeon = 10;
				break;
			}
			
			case Dungeon.Type.Caves: {
				dungeon = 0;
				break;
			}
			
			case Dungeon.Type.Mines: {
				dungeon = 2;
				break;
			}
			
			case Dungeon.Type.Treasury: {
				dungeon = 4;
				break;
			}
			
			case Dungeon.Type.Graveyard: {
				dungeon = 1;
				break;
			}
			
			case Dungeon.Type.Necropolis: {
				dungeon = 5;
				break;
			}
			
			default: {
				break;
			}
		}

		// curDungeonType is already updated when this check fails, so it can differ from what the
		// renderer shows.
		if (dungeonSprites == null) {
			Debug.LogError(transform.root + " Dungeon tile sprites not set.", gameObject);
			return;
		}

		// With a block size of 48, tileIndex must stay within 0 to 47. For Mines (set 2) with
		// tileIndex 5, this reads sprite 2*48 + 5 = 101.
		spriteRenderer.sprite = dungeonSprites[dungeon * 48 + tileIndex];
	}
}
