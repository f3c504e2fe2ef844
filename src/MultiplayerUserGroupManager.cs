/*
 * Keeps a party of up to four MultiplayerUser records in one list and enforces who may join it.
 * JoinGroup builds each record, may turn a repeated local user into a numbered guest, and then
 * rejects it if DuplicateCheck finds a clash. LeaveGroup removes members that match any identifier
 * it is given. AddUserNetworkId fills in network ids later by matching both addresses. AddGroup
 * feeds a batch through the private JoinGroup overload. An empty string, 0 or -1 means an
 * identifier was not supplied.
 */
using System.Collections.Generic;

public class MultiplayerUser
{
    public string Name;
    public string InternalIpAddress;
    public string ExternalIpAddress;
    public ulong NetworkId;
    public ulong SteamUserId;
    public bool Guest;
    /// <summary>
    /// Set only by JoinGroup when the user ends up a guest; it is the count returned by GetGuestId,
    /// possibly raised to make the name unique, and otherwise stays 0.
    /// </summary>
    public int GuestId;
    public bool LocalUser;
    public int ControllerId;
}
public class MultiplayerUserGroupManager
{
    public const int MAX_GROUP_USER_COUNT = 4;
    /// <summary>
    /// The only state of the manager; members keep insertion order, and every lookup below is a
    /// linear scan of this list.
    /// </summary>
    private List<MultiplayerUser> groupMembers = new List<MultiplayerUser>(0);

    /// <summary>
    /// A controller id other than -1 marks the user as local; the network id starts at 0 and the
    /// user is never requested as a guest, though the main overload may still make them one.
    /// </summary>
    public bool JoinGroup(string name, int _controllerId, string _internalIp, string _externalIp, ulong _steamId)
    {
        ulong steamId = _steamId;
        int controllerId = _controllerId;
        bool localUser = (_controllerId != -1);

        return JoinGroup(name, _externalIp, _internalIp, false, controllerId, steamId, 0, localUser);
    }
    /// <summary>
    /// Used by AddGroup; the record's own GuestId is not passed on, so the main overload recomputes
    /// it from the current members.
    /// </summary>
    private bool JoinGroup(MultiplayerUser newUser)
    {
        return JoinGroup(newUser.Name, newUser.ExternalIpAddress, newUser.InternalIpAddress, newUser.Guest, newUser.ControllerId, newUser.SteamUserId, newUser.NetworkId, newUser.LocalUser);
    }
    public bool JoinGroup(string name, string externalIp = "", string internalIp = "", bool guest = false, int controllerId = -1, ulong steamId = 0, ulong networkId = 0, bool localUser = false)
    {
        // The size limit is checked before anything else, so a full group returns false even for a
        // user who would also be a duplicate.
        if (groupMembers.Count >= MAX_GROUP_USER_COUNT)
        {
            // too many members
            return false;
        }

        MultiplayerUser newUser = new MultiplayerUser();
        newUser.Name = name;
        newUser.ExternalIpAddress = externalIp;
        newUser.InternalIpAddress = internalIp;
        newUser.NetworkId = networkId;
        newUser.SteamUserId = steamId;
        newUser.Guest = guest;
        newUser.LocalUser = localUser;
        newUser.ControllerId = controllerId;

        // Captured before the guest promotion below, so only users not requested as guests get a
        // "(n)" suffix added to their name.
        bool onDeck = !newUser.Guest;

        // check if previous players were set to guest
        for (int i = 0; i < groupMembers.Count; i++)
        {
            // Example: a local, non-guest "Ann" with Steam id 5 is present; another local "Ann"
            // with Steam id 5 joins and becomes a guest instead of being rejected.
            if (groupMembers[i].Name == newUser.Name && groupMembers[i].LocalUser && newUser.LocalUser && groupMembers[i].SteamUserId == newUser.SteamUserId && !groupMembers[i].Guest)
            {
                // a local user joining again with the same name and account becomes a guest
                newUser.Guest = true;
            }
        }
        
        if (newUser.Guest)
        {
            //guestId is used to append a number onto multiple user entries of the same name
            newUser.GuestId = GetGuestId(newUser);
            if (onDeck)
            {
                string baseName = newUser.Name;
                newUser.Name += "(" + newUser.GuestId + ")";
                // Example: "Ann" gets guest id 1, but a local "Ann(1)" already exists, so the id
                // is raised to 2 and the name becomes "Ann(2)"; this repeats until no local member
                // has that name.
                while (groupMembers.Exists(m => m.LocalUser && m.Name == newUser.Name))
                {
                    newUser.GuestId++;
                    newUser.Name = baseName + "(" + newUser.GuestId + ")";
                }

            }
        }

        // Runs after the renaming, so a guest is compared under its suffixed name.
        if (DuplicateCheck(newUser))
        {
            // user is a duplicate
            return false;
        }

        groupMembers.Add(newUser);
        return true;
    }

    public bool LeaveGroup(string externalIp = "", bool guest = false, string guestName = "", int controllerId = -1, ulong steamId = 0, ulong networkId = 0)
    {
        // Each identifier is a separate criterion and a member matching any one of them is
        // selected; with no criteria given, nothing matches and the method returns false.
        bool removeExternalIpAddress = externalIp != string.Empty;
        bool removeNetworkId = networkId != 0;
        bool removeSteamId = steamId != 0;
        bool removeControllerId = (controllerId != -1);

        // Matches are collected first and removed afterwards, because removing from groupMembers
        // inside the index loop would skip the element after each removal.
        List<MultiplayerUser> removeTheseMembers = new List<MultiplayerUser>();
        for (int i = 0; i < groupMembers.Count; i++)
        {

            if ((removeExternalIpAddress && groupMembers[i].ExternalIpAddress == externalIp) ||
                (removeNetworkId && groupMembers[i].NetworkId == networkId) ||
                (removeSteamId && groupMembers[i].SteamUserId == steamId) ||
                (removeControllerId && groupMembers[i].ControllerId == controllerId))
            {
                // owner matches the parameter(s) provided
                if (!guest)
                {
                    // not a guest
                    removeTheseMembers.Add(groupMembers[i]);
                }
                else
                {
                    // is a guest
                    if (groupMembers[i].Name == guestName)
                    {
                        // In guest mode only the first member that matches and also has the given
                        // name is removed; in non-guest mode every match is removed, guests
                        // included.
                        removeTheseMembers.Add(groupMembers[i]);
                        break;
                    }
                }
            }
        }

        if (removeTheseMembers.Count > 0)
        {
            for (int i = 0; i < removeTheseMembers.Count; i++)
            {
                groupMembers.Remove(removeTheseMembers[i]);
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    public void AddUserNetworkId(ulong _networkId, string _internalIpAddress, string _externalIpAddress)
    {
        for (int i = 0; i < groupMembers.Count; i++)
        {
            // Every member with both addresses equal gets the id, so several users on one machine
            // all receive the same network id.
            if (groupMembers[i].InternalIpAddress == _internalIpAddress && groupMembers[i].ExternalIpAddress == _externalIpAddress)
            {
                groupMembers[i].NetworkId = _networkId;
            }
        }
    }
    public bool AddGroup(MultiplayerUser[] newGroup)
    {
        bool allMembersAdded = true;
        // The loop does not stop at a failure: users added before or after a rejection stay in the
        // group, and the result is false if any one of them was rejected.
        for (int i = 0; i < newGroup.Length; i++)
        {
            if (!JoinGroup(newGroup[i]))
            {
                allMembersAdded = false;
            }
        }
        return allMembersAdded;
    }
    public int GetLocalUserCount()
    {
        int localUserCount = 0;
        for (int i = 0; i < groupMembers.Count; i++)
        {
            if (groupMembers[i].LocalUser)
            {
                localUserCount++;
            }
        }
        return localUserCount;
    }
    public int GetGroupCount()
    {
        return groupMembers.Count;
    }

    public MultiplayerUser[] GetGroupMembers()
    {
        // ToArray returns a new array, but it holds the same MultiplayerUser objects, so changes
        // made to its elements affect the group.
        return groupMembers.ToArray();
    }

    /// <summary>
    /// Uses only the first identifier that is present, in the order external IP, network id, Steam
    /// id. Example: two members share the user's external IP, so the result is 2. With no
    /// identifier present the result is 0.
    /// </summary>
    public int GetGuestId(MultiplayerUser _user)
    {
        int guestId = 0;
        if (_user.ExternalIpAddress != string.Empty)
        {
            for (int i = 0; i < groupMembers.Count; i++)
            {
                // find the guestId of this user
                if (groupMembers[i].ExternalIpAddress == _user.ExternalIpAddress)
                {
                    guestId++;
                }
            }
        }
        else if (_user.NetworkId != 0)
        {
            for (int i = 0; i < groupMembers.Count; i++)
            {
                // find the guestId of this user
                if (groupMembers[i].NetworkId == _user.NetworkId)
                {
                    guestId++;
                }
            }
        }
        else if (_user.SteamUserId != 0)
        {
            for (int i = 0; i < groupMembers.Count; i++)
            {
                // find the guestId of this user
                if (groupMembers[i].SteamUserId == _user.SteamUserId)
                {
                    guestId++;
                }
            }
        }
        return guestId;
    }

    private bool DuplicateCheck(MultiplayerUser newUser)
    {
        bool checkUsingExternalIp = false;
        bool checkUsingNetworkId = false;
        bool checkUsingSteamId = false;
        // Remote identifiers are used only for non-local users; local users are matched by
        // controller id or by name below.
        if (!newUser.LocalUser)
        {
            checkUsingExternalIp = (newUser.ExternalIpAddress != string.Empty);
            checkUsingNetworkId = (newUser.NetworkId != 0);
            checkUsingSteamId = (newUser.SteamUserId != 0);
        }
        for (int i = 0; i < groupMembers.Count; i++)
        {
            // A local non-guest clashes with any local member that uses the same controller id.
            if (newUser.LocalUser && !newUser.Guest)
            {
                if (groupMembers[i].LocalUser && groupMembers[i].ControllerId == newUser.ControllerId)
                {
                    // found another user using the same controller ID
                    UnityEngine.Debug.Log("Someone is already in the party with this controllerId: " + newUser.ControllerId);
                    return true;
                }
            }
            else if (newUser.LocalUser && newUser.Guest)
            {
                // A local guest clashes only with a local member of the same name, which the
                // renaming loop in JoinGroup normally avoids.
                if (groupMembers[i].LocalUser && groupMembers[i].Name == newUser.Name)
                {
                    // cannot have multiple users with the same name
                    UnityEngine.Debug.Log("Someone is already in the party with this Name: " + newUser.Name);
                    return true;
                }
            }
            else if (!newUser.LocalUser && !newUser.Guest)
            {
                if (checkUsingExternalIp)
                {
                    // Matching on the external IP alone is not enough; the internal IP must match
                    // too, so several machines behind one external address can each join.
                    if (!groupMembers[i].Guest && groupMembers[i].ExternalIpAddress == newUser.ExternalIpAddress && groupMembers[i].InternalIpAddress == newUser.InternalIpAddress)
                    {
                        // found another user with the same IP address Id
                        UnityEngine.Debug.Log("Someone is already in the party with this ipAddress: " + newUser.ExternalIpAddress);
                        return true;
                    }
                }
                if (checkUsingNetworkId)
                {
                    if (!groupMembers[i].Guest && groupMembers[i].NetworkId == newUser.NetworkId)
                    {
                        // found another user with the same Network Id
                        UnityEngine.Debug.Log("Someone is already in the party with this networkId: " + newUser.NetworkId);
                        return true;
                    }
                }
                if (checkUsingSteamId)
                {
                    if (!groupMembers[i].Guest && groupMembers[i].SteamUserId == newUser.SteamUserId)
                    {
                        // found another user with the same Steam Id
                        UnityEngine.Debug.Log("Someone is already in the party with this steamId: " + newUser.SteamUserId);
                        return true;
                    }
                }
            }
            else if (!newUser.LocalUser && newUser.Guest)
            {
                // A remote guest clashes only with another guest of the same name that also shares
                // at least one of the supplied identifiers.
                if (groupMembers[i].Guest && groupMembers[i].Name == newUser.Name)
                {
                    if (checkUsingExternalIp)
                    {
                        if (groupMembers[i].ExternalIpAddress == newUser.ExternalIpAddress)
                        {
                            // found another user with the same name and IP address Id
                            UnityEngine.Debug.Log("Someone is already in the party as a guest named \"" + newUser.Name + "\" with this ipAddress: " + newUser.ExternalIpAddress);
                            return true;
                        }
                    }
                    if (checkUsingNetworkId)
                    {
                        if (groupMembers[i].NetworkId == newUser.NetworkId)
                        {
                            // found another user with the same name and Network Id
                            UnityEngine.Debug.Log("Someone is already in the party as a guest named \"" + newUser.Name + "\" with this NetworkId: " + newUser.NetworkId);
                            return true;
                        }
                    }
                    if (checkUsingSteamId)
                    {
                        if (groupMembers[i].SteamUserId == newUser.SteamUserId)
                        {
                            // found another user with the same name and Steam Id
                            UnityEngine.Debug.Log("Someone is already in the party as a guest named \"" + newUser.Name + "\" with this SteamUserId: " + newUser.SteamUserId);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }
}
