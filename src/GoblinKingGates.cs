/*
 * Opens and closes an arena gate through Animator triggers.
 */
using UnityEngine;

public class GoblinKingGates : MonoBehaviour 
{
	private Animator anim;
	public string animationName = "North";
	
	public void OpenDoor()
	{
		if( anim == null )
		{
			anim = GetComponent<Animator>();
		}
		
		// The trigger name joins animationName and "Open", for example "NorthOpen". The Animator
		// is looked up lazily on first use.
		anim.SetTrigger( animationName + "Open" );
	}
	
	public void CloseDoor()
	{
		if( anim == null )
		{
			anim = GetComponent<Animator>();
		}
		
		anim.SetTrigger( animationName + "Close" );
	}
}
