/*
 * Tags a game object with a public integer player index.
 */
using UnityEngine;

public class InterfacePlayerId : MonoBehaviour 
{
    public int playerId;
}
