/*
 * Queues item pickups and shows them one at a time as ItemNotification popups, only while a
 * tournament or gauntlet match is in play. Outside gauntlet, a pickup is equipped as soon as it is
 * queued. In gauntlet, the head of the queue first goes to ItemRollController, which reports the
 * winner through RunRollNotification, and the item is equipped when its popup is created.
 * EndNotifications flushes the queue by equipping every item not yet received.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class ItemNotificationController : MonoBehaviour 
{
    public static ItemNotificationController instance;

    public GameObject itemNotificationPrefab;

    /// <summary>
    /// Time left in the current entry's cycle. Zero or less means the head of the queue is ready to
    /// start.
    /// </summary>
    private float curTimer;
    private ItemNotification curNotification;

    private float timer = 4.5f;
    
    private class Notification
    {
        public PlayerHero playerHero;
        public Item item;
        /// <summary>
        /// Keeps the same item from being equipped twice across the queue-time, popup and flush
        /// paths.
        /// </summary>
        public bool itemReceived;
    }
    private List<Notification> notifications = new List<Notification>();

    private void Awake()
    {
        instance = this;
    }
    private void Update()
    {
        if ((TournamentController.instance != null && 
            (TournamentController.instance.gameState == TournamentController.GameState.Game || TournamentController.instance.gameState == TournamentController.GameState.SuddenDeath)) ||
             (GauntletController.instance != null && GauntletController.instance.gameState == GauntletController.GameState.Game))
        {
            NotificationUpdate();
        }
    }
    /// <summary>
    /// Each queued entry gets one 4.5 s cycle. At 0 the timer restarts and the head is shown; at
    /// 0.5 s left the popup starts fading; when it reaches 0 again the head is removed, so the next
    /// frame starts the next entry. For example, a single pickup is visible for about 4 s, fades,
    /// and leaves the list 4.5 s after it began.
    /// </summary>
    private void NotificationUpdate()
    {
        if (notifications.Count > 0)
        {
            if (curTimer <= 0)
            {
                curTimer = timer;
                RunNextNotification();
            }
            else if (curTimer >= 0.5f)
            {
                curTimer -= Time.deltaTime;

                if (curTimer <= 0.5f)
                {
                    EndCurrentNotification();
                }
            }
            else 
            {
                curTimer -= Time.deltaTime;
                if (curTimer <= 0)
                {
                    notifications.RemoveAt(0);
                }
            }
        }
    }
    public void NewNotification(PlayerHero _playerHero, Item _item)
    {   
        Notification newNote = new Notification();
        newNote.playerHero = _playerHero;
        newNote.item = _item;

        if (ApplicationData.CurrentGameData.CurrentGameMode != GameMode.ModeType.Gauntlet)
        {
            newNote.itemReceived = true;
            _playerHero.OnEquip(_item);
        }

        notifications.Add(newNote);
    }

    private void RunNextNotification()
    {
       
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet && ItemRollController.instance != null)
        {
            ItemRollController.instance.RollItem(notifications[0].item.itemType);
        }
        else 
        {
            CreateNotification(notifications[0]);
        }
    }

    public void RunRollNotification(PlayerHero winnerPlayerHero)
    {   
        // The roll winner replaces the hero stored when the item was queued, so both the popup and
        // the equip go to that winner.
        notifications[0].playerHero = winnerPlayerHero;
        CreateNotification(notifications[0]);
    }

    private void CreateNotification(Notification newNotification)
    {
        // get notification
        GameObject newNotificationObj = Instantiate(itemNotificationPrefab);
        // Parented to the main canvas so the popup is drawn within the UI.
        newNotificationObj.transform.parent = CanvasMain.instance.transform;

        // notification init
        curNotification = newNotificationObj.GetComponent<ItemNotification>();
        curNotification.Initiate(newNotification.playerHero, newNotification.item);

        // hey, recieve that item.
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
        {
            newNotification.playerHero.OnEquip(newNotification.item);
            newNotification.itemReceived = true;
        }
    }

    public void EndCurrentNotification()
    {
        if(curNotification != null)
        {
            curNotification.FadeOut();
        }
    }

    public void EndNotifications()
    {
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
            ItemRollController.instance.ForceEndRollAnimation();
            
        EndCurrentNotification();
        
        // hey, recieve that item.
        for (int i=0;i < notifications.Count;i++)
        {
            // Entries whose popup never ran are equipped here. In gauntlet, the hero is first
            // replaced by ItemRollController's current roll winner.
            if(notifications[i].itemReceived == false)
            {
                if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
                    notifications[i].playerHero = ItemRollController.instance.GetPlayerRollWinner();
                
                notifications[i].playerHero.OnEquip(notifications[i].item);
                notifications[i].itemReceived = true;
            }
        }
    }
}
