/*
 * A cursor menu item that moves up and down normally but turns left and right input into events.
 * North and South return the stored neighbours. East and West invoke their UnityEvent and return
 * null, so no neighbour is chosen.
 */
using UnityEngine;
using UnityEngine.Events;

public class CursorInterfaceHorizontalItem : CursorInterfaceItem
{
    public UnityEvent OnHorizontalRight;
    public UnityEvent OnHorizontalLeft;

    public override CursorInterfaceItem Navigate(NavDirection dir)
    {
        switch (dir)
        {
            case NavDirection.North:
                return this.neighbourNorth;                

            case NavDirection.East:
                OnHorizontalRight.Invoke();

                break;

            case NavDirection.South:
                return this.neighbourSouth;
               
            case NavDirection.West:
                OnHorizontalLeft.Invoke();
                break;
        }

        // East, West and any other direction end here.
        return null;
    }
}
