/*
 * Moves a gamepad cursor over a grid of UI elements. Each CursorInterfaceItem holds links to its
 * four neighbours and UnityEvents for highlight, default and the A, X, Y and B buttons.
 * InterfaceCursor reads Rewired input, follows those links, highlights the item it lands on and
 * moves itself to that item's position plus its offset. SetUp decides which Rewired players feed
 * the cursor: one player for a set interface player id, four otherwise, and in a networked game
 * only the local user's controller. When a networkedCursor is assigned, each button press and
 * navigation step is broadcast with playerId before it is applied locally.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// One selectable element. A neighbour link left empty makes that direction a dead end, because the
/// cursor ignores a null target.
/// </summary>
public class CursorInterfaceItem : MonoBehaviour
{
    public enum NavDirection
    {
        North,
        East,
        South,
        West
    }

    /// <summary>
    /// Added to the item's world position to place the cursor.
    /// </summary>
    public Vector3 cursorOffsetPosition;
    public UnityEngine.Events.UnityEvent OnHighlight;
    public UnityEngine.Events.UnityEvent OnDefault;
    public UnityEngine.Events.UnityEvent OnAButtonSelect;
    public UnityEngine.Events.UnityEvent OnXButtonSelect;
    public UnityEngine.Events.UnityEvent OnYButtonSelect;
    public UnityEngine.Events.UnityEvent OnBButtonSelect;

    public CursorInterfaceItem neighbourNorth;
    public CursorInterfaceItem neighbourEast;
    public CursorInterfaceItem neighbourSouth;
    public CursorInterfaceItem neighbourWest;

    /// <summary>
    /// Returns the linked neighbour for the direction, or null when none is linked.
    /// </summary>
    public virtual CursorInterfaceItem Navigate(NavDirection dir)
    {
        switch (dir)
        {
            case NavDirection.North:
                return neighbourNorth;
            case NavDirection.East:
                return neighbourEast;
            case NavDirection.South:
                return neighbourSouth;
            case NavDirection.West:
                return neighbourWest;
        }
        return null;
    }

    public virtual void Highlight()
    {
        OnHighlight.Invoke();
    }

    public virtual void Default()
    {
        OnDefault.Invoke();
    }

    public virtual bool AButtonSelect()
    {
        OnAButtonSelect.Invoke();
        if (OnAButtonSelect != null)
        { return true; }
        return false;
    }
    public virtual bool XButtonSelect()
    {
        OnXButtonSelect.Invoke();

        if (OnXButtonSelect != null)
        { return true; }
        return false;
    }
    public virtual bool YButtonSelect()
    {
        OnYButtonSelect.Invoke();
        
        if (OnYButtonSelect != null)
        { return true; }
        return false;

    }
    public virtual bool BButtonSelect()
    {
        OnBButtonSelect.Invoke();

        if (OnBButtonSelect != null)
        { return true; }
        return false;

    }
}

public class InterfaceCursor : MonoBehaviour
{
    public Image img;
    public InterfacePlayerId interfacePlayerId;
    [HideInInspector] public int playerId;
    /// <summary>
    /// Rewired players whose input is read each frame. SetUp makes this array length 1 or 4.
    /// </summary>
    private Player[] rewire;

    public CursorInterfaceItem onEnableInterfaceItem;
    public CursorInterfaceItem firstInterfaceItem;
    private CursorInterfaceItem _curInterfaceItem;

    /// <summary>
    /// Minimum gap in seconds between navigation steps, shared by both axes and all players read.
    /// </summary>
    private float axisTimer = 0.2f;
    private float curAxisTimer;

    [HideInInspector]
    public InterfaceNetworkedCursor networkedCursor;

    private int controllerId = -1;
    private bool controllerActive = false;
    private bool networkedGame = false;
    /// <summary>
    /// Remembers whether this cursor belongs to the local user, so EnableCursor restores controller
    /// input only for that cursor.
    /// </summary>
    private bool networkedCursorActive = false;

    private void Awake()
    {
        // Local games set up immediately. In networked games SetUp must be called later, once
        // interfacePlayerId and networkedCursor are assigned, since the networked branch needs
        // both.
        if (ApplicationData.CurrentGameData == null || (ApplicationData.CurrentGameData != null && !ApplicationData.CurrentGameData.NetworkedGame))
        {
            SetUp();
        }
    }


    void OnEnable ()
    {
        // On re-enable, the remembered item is highlighted again. Otherwise the backing field is
        // set directly, so firstInterfaceItem is neither highlighted nor moved to until the cursor
        // navigates or ResetCursor runs.
        if (CurrentInterfaceItem != null)
        {
            CurrentInterfaceItem.Highlight();
        }
        else if (firstInterfaceItem != null)
        {
            _curInterfaceItem = firstInterfaceItem;
        }

        EnableCursor();
    }

	void Update ()
    {
        // Input and the navigation throttle both pause while timeScale is 0.
        if (Time.timeScale > 0)
        {
            ControllerUpdate();
            AxisTimerUpdate();
        }
	}

    public void SetUp()
    {
        if (ApplicationData.CurrentGameData != null && ApplicationData.CurrentGameData.NetworkedGame && interfacePlayerId != null && networkedCursor != null)
        {
            playerId = interfacePlayerId.playerId;
            rewire = new Player[1];
            networkedGame = true;
            // playerId indexes the lobby's group members to find whether this cursor's player is
            // on this machine.
            MultiplayerUser localUser = ApplicationData.CurrentLobbyData.GetGroupMembers()[playerId];

            if (localUser.LocalUser)
            {
                Debug.Log("Controller active - player: " + playerId);
                controllerId = localUser.ControllerId;
                controllerActive = true;
                networkedCursorActive = true;
            }
            else
            {
                // A remote player's cursor keeps input off, and networkedCursorActive stays false
                // so EnableCursor keeps it off.
                controllerActive = false;
            }
        }
        else if (interfacePlayerId != null)
        {
            controllerActive = true;
            networkedGame = false;
            playerId = interfacePlayerId.playerId;
            rewire = new Player[1];
        }
        else
        {
            
            controllerActive = true;
            networkedGame = false;
            // With no player id, four Rewired players are read and any of them can drive this
            // cursor.
            rewire = new Player[4];
        }
        // Moves to onEnableInterfaceItem. A null item leaves the current one as it is.
        ResetCursor();

        if (rewire.Length == 1)
        {
            if (networkedGame && controllerActive)
            {
                // A local networked player is read through their lobby controller id rather than
                // playerId.
                rewire[0] = ReInput.players.GetPlayer(controllerId);
            }
            else
            {
                rewire[0] = ReInput.players.GetPlayer(playerId);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                rewire[i] = ReInput.players.GetPlayer(i);
            }
        }
    }

    /// <summary>
    /// Stops input. Passing spriteActive false also hides the cursor image.
    /// </summary>
    public void DisableCursor(bool spriteActive = true)
    {
        controllerActive = false;

        if (img != null)
        { img.enabled = spriteActive; }
    }

    public void EnableCursor()
    {
        if (networkedGame)
        {
            controllerActive = networkedCursorActive;
        }
        else
        {
            controllerActive = true;
        }

        if (img != null)
        { img.enabled = true; }
    }

    void ControllerUpdate()
    {
        if (!controllerActive)
        { return; }

        // Each Rewired player in the array is polled in turn, so presses from several players in
        // one frame are all applied.
        for (int i = 0; i < rewire.Length; i++)
        {
            if (rewire[i].GetButtonDown("A"))
            {
                if (networkedCursor)
                {
                    networkedCursor.BroadcastAButtonPress(playerId);
                }
                AButtonPress();
            }

            if (rewire[i].GetButtonDown("X"))
            {
                if (networkedCursor)
                {
                    networkedCursor.BroadcastXButtonPress(playerId);
                }
                XButtonPress();
            }

            if (rewire[i].GetButtonDown("Y"))
            {
                if (networkedCursor)
                {
                    networkedCursor.BroadcastYButtonPress(playerId);
                }
                YButtonPress();
            }

            if (rewire[i].GetButtonDown("B"))
            {
                if (networkedCursor)
                {
                    networkedCursor.BroadcastBButtonPress(playerId);
                }
                BButtonPress();
            }

            // A stick tilted past 0.3 either way counts as a move. Vertical is checked before
            // horizontal and both share curAxisTimer, so a diagonal push moves only vertically in
            // that frame. Holding a direction repeats one step about every 0.2 seconds.
            if (rewire[i].GetAxis("Move Vertical") > 0.3f)
            {
                if (curAxisTimer <= 0)
                {
                    curAxisTimer = axisTimer;
                    if (networkedCursor)
                    {
                        networkedCursor.BroadcastNavigateNorth(playerId);
                    }
                    NavigateNorth();
                }
            }
            else if (rewire[i].GetAxis("Move Vertical") < -0.3f)
            {
                if (curAxisTimer <= 0)
                {
                    curAxisTimer = axisTimer;
                    if (networkedCursor)
                    {
                        networkedCursor.BroadcastNavigateSouth(playerId);
                    }
                    NavigateSouth();
                }
            }

            if (rewire[i].GetAxis("Move Horizontal") > 0.3f)
            {
                if (curAxisTimer <= 0)
                {
                    curAxisTimer = axisTimer;
                    if (networkedCursor)
                    {
                        networkedCursor.BroadcastNavigateEast(playerId);
                    }
                    NavigateEast();
                }
            }
            else if (rewire[i].GetAxis("Move Horizontal") < -0.3f)
            {
                if (curAxisTimer <= 0)
                {
                    curAxisTimer = axisTimer;
                    if (networkedCursor)
                    {
                        networkedCursor.BroadcastNavigateWest(playerId);
                    }
                    NavigateWest();
                }
            }
        }
    }

    void AxisTimerUpdate()
    {
        if (curAxisTimer > 0)
        {
            curAxisTimer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// The button and navigation methods act on CurrentInterfaceItem and need it set.
    /// </summary>
    public void AButtonPress()
    {
        CurrentInterfaceItem.AButtonSelect();
    }

    public void XButtonPress()
    {
        CurrentInterfaceItem.XButtonSelect();
    }

    public void YButtonPress()
    {
        CurrentInterfaceItem.YButtonSelect();
    }

    public void BButtonPress()
    {
        CurrentInterfaceItem.BButtonSelect();
    }

    public void NavigateNorth()
    {
       // A missing neighbour returns null, which the setter ignores, so the cursor stays put at
       // grid edges.
       CurrentInterfaceItem = CurrentInterfaceItem.Navigate(CursorInterfaceItem.NavDirection.North);
    }

    public void NavigateEast()
    {
        CurrentInterfaceItem = CurrentInterfaceItem.Navigate(CursorInterfaceItem.NavDirection.East);
    }

    public void NavigateSouth()
    {
        CurrentInterfaceItem = CurrentInterfaceItem.Navigate(CursorInterfaceItem.NavDirection.South);
    }

    public void NavigateWest()
    {
        CurrentInterfaceItem = CurrentInterfaceItem.Navigate(CursorInterfaceItem.NavDirection.West);
    }

    public CursorInterfaceItem CurrentInterfaceItem
    {
        get { return _curInterfaceItem; }
        set
        {
            // Null or unchanged values are ignored, so the previous item is reset to default only
            // when a different item takes over.
            if (_curInterfaceItem != value && value != null)
            {
                if (_curInterfaceItem != null)
                { _curInterfaceItem.Default(); }
                _curInterfaceItem = value;
                _curInterfaceItem.Highlight();
                UpdateCursorPosition (_curInterfaceItem.transform.position + _curInterfaceItem.cursorOffsetPosition);
            }
        }
    }

    void UpdateCursorPosition (Vector3 newPos)
    {
        gameObject.transform.position = newPos;
    }

    public void ResetCursor()
    {
        CurrentInterfaceItem = onEnableInterfaceItem;
    }
}
