/*
 * Moves an object in straight lines, picking a new random direction every 3 to 6 seconds from
 * FixedUpdate. Initiate must be called first to set the body, transform and starting direction.
 * StopNavigator halts movement until the next Initiate.
 */
using UnityEngine;

public class RigidNavigator : MonoBehaviour {

	public float moveSpeed;
	public bool rigidMove;
	public LayerMask navLayerMask;

	/// <summary>
	/// x and y are the minimum and maximum seconds between direction changes.
	/// </summary>
	Vector2 directionChangeRate = new Vector2(3, 6);
	bool runNavigator;

	Rigidbody2D navRigidBody;
	Transform navTransform;

	[HideInInspector]
	public Direction navDirection;
	Vector2 navDirectionPoint;
	
	float directionChangeTime;

	void FixedUpdate(){
		DirectionUpdate();
	}

	public void Initiate(Rigidbody2D _navRigidBody, Direction dir){
		navRigidBody = _navRigidBody;
		navTransform = navRigidBody.transform;

		navDirection = dir;
		navDirectionPoint = DirectionHelper.DirectionToPoint(dir); 
		directionChangeTime = Random.Range(directionChangeRate.x, directionChangeRate.y);
        runNavigator = true;
	}

    public void StopNavigator()
    {
        runNavigator = false;
    }


	void DirectionUpdate(){
        if (runNavigator){
			directionChangeTime -= Time.deltaTime;
			if(directionChangeTime < 0){
				directionChangeTime = Random.Range(directionChangeRate.x, directionChangeRate.y);
				navDirection = DirectionHelper.RandomDirection(Direction.Null);
    			navDirectionPoint = DirectionHelper.DirectionToPoint(navDirection);
			}

			if (rigidMove)
            {
                navRigidBody.MovePosition(navTransform.position + (Vector3)(navDirectionPoint * Time.deltaTime * moveSpeed));
			}
            else
            {
                // Without rigid movement, a forward ray of 10 units (North or South) or 6 units
                // (East or West) must hit nothing in navLayerMask before the object moves. When
                // blocked, the object waits until the timer picks a new direction.
                int rayLength = navDirection == Direction.North || navDirection == Direction.South ? 10 : 6;
                Vector2 navOrigin = (Vector2)navTransform.position;
                RaycastHit2D forwardHit = Physics2D.Raycast(navOrigin, navDirectionPoint, rayLength, navLayerMask);
				if(forwardHit.collider == null){
					navTransform.Translate(navDirectionPoint * Time.deltaTime * moveSpeed);
				}
			}
		}
	}
}
