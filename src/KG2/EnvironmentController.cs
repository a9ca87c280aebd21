/*
 * Holds the run's live state (flags, inventory, money, remaining actions and current room) and
 * drives room and scene transitions. It keeps one snapshot of that state per TimeOfDay in saves,
 * so ResetRoom can roll back to the start of a period and drop later snapshots. FadeOutRoom hands
 * off to the UI's fade and ChangeRoom performs the move. Scene changes go FadeOutScene, then
 * ChangeScene, then WaitForSceneLoad. Both paths keep changing true while in progress, and
 * WaitRoomFunctions waits on it before running a room's scripted actions. Room lookups depend on
 * mRooms, which GetRooms fills from the loaded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine.Audio;

namespace KG2
{
    public class EnvironmentController : MonoBehaviour
    {
        public SaveData saveFile;

        /// <summary>
        /// Snapshot of flags, inventory and money, taken as a TimeOfDay period is entered.
        /// </summary>
        [System.Serializable]
        public class SaveState
        {
            public List<Flag> flags;
            public List<Item> inventory;
            public float money;
            public TimeOfDay timeOFDay;

            public SaveState()
            {
                timeOFDay = TimeOfDay.BedroomTime;
            }

            /// <summary>
            /// Copies both lists element by element. Later changes to the live flags and inventory
            /// lists therefore leave the snapshot unchanged.
            /// </summary>
            public SaveState(List<Flag> flag, List<Item> inv, float m, TimeOfDay t)
            {
                flags = new List<Flag>();
                foreach (Flag f in flag)
                    flags.Add(f);
                inventory = new List<Item>();
                foreach (Item i in inv)
                    inventory.Add(i);
                money = m;
                timeOFDay = t;
            }

            public override string ToString()
            {
                return timeOFDay.ToString();
            }

        }

        /// <summary>
        /// Empty until GetRooms runs. Before that, GetRoomEventManager returns null and the
        /// SetCharacterRoom overloads fall through to their off-screen position.
        /// </summary>
        RoomEventManager[] mRooms = new RoomEventManager[0];

        public List<Flag> flags = new List<Flag>();

        /// <summary>
        /// One snapshot per period. CreateSave only adds a missing key, so the first entry into a
        /// period is the one kept.
        /// </summary>
        public Dictionary<TimeOfDay, SaveState> saves = new Dictionary<TimeOfDay, SaveState>();

        public static EnvironmentController Instance;

        public float money;

        public static Room currentRoom;

        /// <summary>
        /// Set to 5 on each scene load and decremented per action. WaitRoomFunctions uses 4 -
        /// currentActions as the index of the action just taken.
        /// </summary>
        public int currentActions;

        public List<Item> inventory;

        private TimeOfDay mTimeOfDay;

        UIController mUIController;

        List<int> mUnlockedHair = new List<int>();
        List<int> mUnlockedOutfit = new List<int>();
        List<int> mUnlockedMonstermon = new List<int>();

        Room prevRoom;

        CameraController mCameraController;

        public Sprite[] Items;

        public bool changing;

        NPCBehavior mFollower;

        public string[] Flags;

        public Item unlockedItem;
        public bool monstermonVictory;

        private void Awake()
        {
            Instance = this;
            foreach (string s in Flags)
                if (!string.IsNullOrEmpty(s))
                    AddFlag((Flag)System.Enum.Parse(typeof(Flag), s));

            saveFile = new SaveData();
            // Loads the slot stored under the "ActiveFile" PlayerPrefs key, or slot 0 when the key
            // is unset.
            saveFile = saveFile.LoadSave(PlayerPrefs.GetInt("ActiveFile", 0));
        }

        void Start()
        {
            Application.backgroundLoadingPriority = ThreadPriority.High;
            // Turn on gravity for potential 2d physics. This is also defined
            // in the physics settings, but honestly I would rather define it
            // here.
            Physics2D.gravity = new Vector2(0f, (-9.81f));



            mUIController = FindObjectOfType<UIController>();
            mCameraController = FindObjectOfType<CameraController>();
            // The period must be read before CreateSave, because it is the key of the snapshot.
            mTimeOfDay = FindObjectOfType<WorldEventManager>().time;
            CreateSave();

            InitializeScene();
        }

        public Sprite GetItemSprite(Item s)
        {
            string i = s.ToString();
            // Matches a sprite whose asset name equals the enum name. It returns null when none
            // matches.
            foreach (Sprite spr in Items)
            {
                if (spr.name == i)
                {
                    return spr;
                }
            }
            return null;
        }

        public void GetRooms()
        {
            mRooms = FindObjectsOfType<RoomEventManager>();

            foreach (RoomEventManager r in mRooms)
            {
                // Only the RoomEventManager whose room equals currentRoom gets its lights on.
                r.SetLights(currentRoom == r.room);
            }
        }

        public void SetCurrentRoom()
        {
            // Expects the player to sit two levels under a RoomEventManager, under its "NPCs"
            // child, which is where SetCharacterRoom parents it.
            currentRoom = FindObjectOfType<PlayerController>().transform.parent.parent.GetComponent<RoomEventManager>().room;
        }

        public void DecreaseActions()
        {
            // The coroutine starts before the decrement. It always yields at least once before
            // reading currentActions, so it sees the decremented value.
            InvokeRoomFunctions();
            currentActions--;
            FindObjectOfType<UIController>().SetActionsLeft(currentActions);
        }

        public void InitializeScene()
        {
            // Order matters. currentRoom is set before GetRooms picks which room to light, and
            // mRooms is filled before GetRoomEventManager finds the room for the camera bounds.
            SetCurrentRoom();
            GetRooms();
            NPCManager.instance.RefreshNPCs();
            if (currentRoom != Room.Lair)
                AudioController.instance.FadeInMusic();
            mCameraController.RefreshScreen(GetRoomEventManager(currentRoom).transform);
            RefreshUI();
        }

        public void InvokeRoomFunctions()
        {
            StartCoroutine(WaitRoomFunctions());
        }

        IEnumerator WaitRoomFunctions()
        {
            PlayerController p = FindObjectOfType<PlayerController>();
            // Waits for the player to return to walk state, then one more frame, then for any room
            // or scene change to finish.
            while (p.GetPlayerState() != PlayerState.WalkState)
                yield return null;

            yield return null;

            while (changing)
                yield return null;

            // Example: after the first action currentActions is 4, so index 0 runs. After the
            // fifth it is 0, so index 4 runs.
            if (currentActions < 5)
            {
                foreach (RoomEventManager r in mRooms)
                {
                    if (r.room == currentRoom)
                    {
                        if (r.RoomAction[4 - currentActions].baseEvents.Count > 0)
                        {

                            // Calls RunRoomAction with the same index once per entry in
                            // baseEvents. After each call it waits a frame and then until the
                            // player is walking again, so events do not overlap.
                            for (int i = 0; i < r.RoomAction[4 - currentActions].baseEvents.Count; i++)
                            {
                                r.RunRoomAction(4 - currentActions);
                                yield return null;
                                while (p.GetPlayerState() != PlayerState.WalkState)
                                    yield return null;
                            }
                        }
                        else
                        {
                            // Once no actions remain and this slot has no events, the room's
                            // default ending runs.
                            if (currentActions == 0)
                                GetCurrentRoomEventManager().EndRoomDefault();
                        }
                    }
                    else
                    {
                        // Every other room receives the same action index through
                        // RunInactiveAction.
                        r.RunInactiveAction(4 - currentActions);
                    }
                }
            }
        }

        public void AddFlag(Flag flag)
        {
            if (!flags.Contains(flag))
            {
                flags.Add(flag);
            }
        }

        public bool ContainsFlag(Flag flag)
        {
            return (flags.Contains(flag));
        }

        public bool ContainsFlag(string flag)
        {
            if (string.IsNullOrEmpty(flag) || flag == "0")
                return false;
            return (flags.Contains((Flag)System.Enum.Parse(typeof(Flag), flag)));
        }

        public void RemoveFlag(Flag flag)
        {
            flags.Remove(flag);
        }

        public void FadeOutRoom(Room r)
        {
            FindObjectOfType<PlayerController>().SetInteractable(null);
            // changing stays true until ChangeRoom or WaitForSceneLoad clears it, which holds
            // WaitRoomFunctions back.
            changing = true;
            FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.NullState);
            FindObjectOfType<UIController>().FadeOutToRoom(r);
        }

        public void FadeOutRoom(Room r, TweenCallback x)
        {
            FindObjectOfType<PlayerController>().SetInteractable(null);
            changing = true;
            FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.NullState);
            FindObjectOfType<UIController>().FadeOutToRoom(r,x);
        }

        public void ChangeRoom(Room r)
        {
            // prevRoom is captured before currentRoom changes, because the spawn marker's name
            // depends on the old room.
            prevRoom = currentRoom;
            GetRoomEventManager(currentRoom).SetLights(false);
            GetRoomEventManager(r).SetLights(true);
            currentRoom = r;
            FindObjectOfType<ExclamationController>().DetachExclamation();
            SetCharacterRoom(FindObjectOfType<PlayerController>().transform, r);
            // The spawn marker is looked up as "<new room>/PlayerPos/From<old room>". Moving from
            // A to B finds "B/PlayerPos/FromA". If it is missing, the player keeps the zero local
            // position SetCharacterRoom gave it.
            GameObject s = GameObject.Find(r.ToString() + "/PlayerPos/From" + prevRoom.ToString());
            if (s)
            {
                FindObjectOfType<PlayerController>().transform.position = s.transform.position;
                if (mFollower)
                {
                    // The follower is placed in the new room at the marker's local position,
                    // shifted 0.15 to the left.
                    SetCharacterRoom(mFollower.transform, r, s.transform.localPosition - new Vector3(.15f, 0f));
                }
            }
            else
            {
                print("Could not find " + r.ToString() + "/PlayerPos/From" + prevRoom.ToString());
            }

            // Bounds are recomputed for the new room before the fade-in, so the camera is already
            // inside them when the room appears.
            mCameraController.RefreshScreen(GetRoomEventManager(r).transform);

            mUIController.FadeIn();

            mUIController.RefreshApplePanel();

            changing = false;
        }
        public void FadeOutScene(TimeOfDay t)
        {
            FadeOutScene(t.ToString());
        }

        public void FadeOutScene(string s)
        {
            changing = true;
            FindObjectOfType<PlayerController>().SetPlayerState(PlayerState.NullState);
            if(mFollower)
            {
                // A follower is dropped before any scene change.
                ClearFollower();
            }
            mUIController.FadeOutToScene(s);
        }

        public void ChangeScene(string s)
        {
            StartCoroutine(WaitForSceneLoad(s));
        }

        IEnumerator WaitForSceneLoad(string s)
        {
            // The marker is moved under this object and parked far above the view, so it is not
            // part of the World scene being unloaded.
            FindObjectOfType<ExclamationController>().transform.parent = transform;
            FindObjectOfType<ExclamationController>().transform.position = new Vector3(0f, 1000f, 0f);
            AsyncOperation unloadLevel = SceneManager.UnloadSceneAsync(GameObject.Find("World").scene);
            // Unloading World and additively loading the next scene start together. Camera
            // following is paused meanwhile, since its target goes away with World.
            AsyncOperation level = SceneManager.LoadSceneAsync(s, LoadSceneMode.Additive);
            mCameraController.overrideCamera = true;
            yield return unloadLevel;
            currentActions = 5;
            yield return level;
            // The new period comes from the loaded scene. CreateSave snapshots state as of
            // entering it, and the camera retargets the new player.
            mTimeOfDay = FindObjectOfType<WorldEventManager>().time;
            if (mTimeOfDay != TimeOfDay.LairTime)
            {
                AudioController.instance.FadeInMusic();
            }
            CreateSave();
            mCameraController.SetPlayer();
            mCameraController.overrideCamera = false;
            InitializeScene();
            changing = false;
        }

        public void ResetRoom(TimeOfDay x)
        {
            // Throws if no snapshot exists for x. The state is copied back element by element, so
            // the snapshot stays intact for a later reset.
            SaveState save = saves[x];

            flags.Clear();
            unlockedItem = Item.None;
            foreach (Flag f in save.flags)
                flags.Add(f);

            inventory.Clear();
            foreach (Item i in save.inventory)
                inventory.Add(i);

            money = save.money;

            // Each reset drops snapshots of periods listed after it, so those periods are
            // snapshotted afresh on the next entry. Example: resetting to LunchTime keeps
            // SchoolYardTime and MorningTime but drops RecessTime, SupportTime, Lair2Time,
            // LairTime and EndTime.
            if (x == TimeOfDay.SchoolYardTime)
            {
                RemoveSaveData(TimeOfDay.MorningTime);
                RemoveSaveData(TimeOfDay.LunchTime);
                RemoveSaveData(TimeOfDay.RecessTime);
                RemoveSaveData(TimeOfDay.SupportTime);
                RemoveSaveData(TimeOfDay.Lair2Time);
                RemoveSaveData(TimeOfDay.LairTime);
                RemoveSaveData(TimeOfDay.EndTime);
            }
            if(x == TimeOfDay.MorningTime)
            {
                RemoveSaveData(TimeOfDay.LunchTime);
                RemoveSaveData(TimeOfDay.RecessTime);
                RemoveSaveData(TimeOfDay.SupportTime);
                RemoveSaveData(TimeOfDay.Lair2Time);
                RemoveSaveData(TimeOfDay.LairTime);
                RemoveSaveData(TimeOfDay.EndTime);
            }
            if(x == TimeOfDay.LunchTime)
            {
                RemoveSaveData(TimeOfDay.RecessTime);
                RemoveSaveData(TimeOfDay.SupportTime);
                RemoveSaveData(TimeOfDay.Lair2Time);
                RemoveSaveData(TimeOfDay.LairTime);
                RemoveSaveData(TimeOfDay.EndTime);
            }
            if(x == TimeOfDay.RecessTime)
            {
                RemoveSaveData(TimeOfDay.SupportTime);
                RemoveSaveData(TimeOfDay.Lair2Time);
                RemoveSaveData(TimeOfDay.LairTime);
                RemoveSaveData(TimeOfDay.EndTime);
            }
            if(x == TimeOfDay.SupportTime)
            {
                RemoveSaveData(TimeOfDay.EndTime);
            }

            if(x == TimeOfDay.LairTime)
            {
                RemoveSaveData(TimeOfDay.Lair2Time);
                RemoveSaveData(TimeOfDay.EndTime);
            }

            // Loads the scene named after the period, through the same fade path as any scene
            // change.
            FadeOutScene(x);
        }

        void RemoveSaveData(TimeOfDay t)
        {
            if(saves.ContainsKey(t))
                saves.Remove(t);
        }

        public void CreateSave()
        {
            // EndTime and EndOfWorldTime never get a snapshot, and an existing key is never
            // overwritten.
            if (mTimeOfDay != TimeOfDay.EndTime && mTimeOfDay != TimeOfDay.EndOfWorldTime)
                if (!saves.ContainsKey(mTimeOfDay))
                    saves.Add(mTimeOfDay, new SaveState(flags, inventory, money, mTimeOfDay));
        }

        public void CreateShowdownSave()
        {
            // Sets the world time to Lair2Time and snapshots the current state under that key if
            // none exists.
            FindObjectOfType<WorldEventManager>().time = TimeOfDay.Lair2Time;
            if (!saves.ContainsKey(TimeOfDay.Lair2Time))
                saves.Add(TimeOfDay.Lair2Time, new SaveState(flags, inventory, money, TimeOfDay.Lair2Time));
        }

        public void RefreshUI()
        {
            mUIController.RefreshUI(inventory, money);
        }

        public void GetMoney(float x)
        {
            money += x;
            mUIController.UpdateMoney(money, true);
        }

        public void StartScene()
        {
            GetCurrentRoomEventManager().RunStartFunction();
        }

        public void GetItem(Item i)
        {
            inventory.Add(i);
            mUIController.AddItem(GetItemSprite(i));
        }

        public void UseItem(Item i)
        {
            inventory.Remove(i);
            mUIController.UseItem(i.ToString());
        }

        public bool HasItem(Item i)
        {
            // The deck is checked against the save file, not the inventory.
            if (i == Item.Deck)
                return saveFile.HasFullDeck();
            return (inventory.Contains(i));
        }

        public bool HasItem(string i)
        {
            if (string.IsNullOrEmpty(i) || i == "0")
                return false;
            return (inventory.Contains((Item)System.Enum.Parse(typeof(Item), i)));
        }

        public bool HasItems(Item[] i)
        {
            // Returns true for an empty array. Unlike HasItem, it gives no special case to Deck.
            foreach (Item t in i)
                if (!inventory.Contains(t))
                    return false;
            return true;
        }

        public bool HasContraband()
        {
            return (HasItem(Item.Firecracker) || HasItem(Item.Lighter));
        }

        public void SetCharacterRoom(Transform t, Room r)
        {
            foreach (RoomEventManager s in mRooms)
            {
                if (s.room == r)
                {
                    // Parents the transform under the matching room's "NPCs" child at local zero.
                    // NPCs also get that room's conversation. SetCurrentRoom then re-reads
                    // currentRoom from the player's parent. If no room matches, the transform is
                    // moved to y = 100.
                    t.parent = s.transform.Find("NPCs");
                    if (t.GetComponent<NPCBehavior>())
                    {
                        t.GetComponent<NPCBehavior>().AddConversation(r);
                    }
                    t.localPosition = Vector3.zero;
                    SetCurrentRoom();
                    return;
                }
            }
            t.position = new Vector3(0f, 100f, 0f);
        }

        public void SetCharacterRoom(Transform t, Room r, Room from)
        {
            foreach (RoomEventManager s in mRooms)
            {
                if (s.room == r)
                {
                    t.parent = s.transform.Find("NPCs");
                    // If no marker for the source room exists, the transform keeps its current
                    // local position under the new parent.
                    var np = s.transform.Find("PlayerPos/From" + from.ToString());
                    if (np)
                    {
                        t.transform.localPosition = np.transform.localPosition;
                    }
                    if (t.GetComponent<NPCBehavior>())
                    {
                        t.GetComponent<NPCBehavior>().AddConversation(r);
                    }
                    SetCurrentRoom();
                    return;
                }
            }
            t.position = new Vector3(0f, 100f, 0f);
        }

        public void SetCharacterRoom(Transform t, Room r, Vector3 p)
        {
            foreach (RoomEventManager s in mRooms)
            {
                if (s.room == r)
                {
                    t.parent = s.transform.Find("NPCs");
                    t.localPosition = p;
                    if (t.GetComponent<NPCBehavior>())
                    {
                        t.GetComponent<NPCBehavior>().AddConversation(r);
                    }
                    SetCurrentRoom();
                    return;
                }
            }
            t.position = new Vector3(0f, 100f, 0f);
        }

        void SetNPCRoom(NPCBehavior n, Room r)
        {
            foreach (RoomEventManager s in mRooms)
            {
                if (s.room == r)
                {
                    // Unlike SetCharacterRoom, an unmatched room leaves the NPC where it is, and
                    // currentRoom is not refreshed.
                    n.transform.parent = s.transform.Find("NPCs");
                    n.SetDialogue(r);
                    break;
                }
            }
        }

        public RoomEventManager GetRoomEventManager(Room r)
        {
            foreach (RoomEventManager s in mRooms)
            {
                if (s.room == r)
                {
                    // Returns the first match, or null when mRooms holds none.
                    return s;
                }
            }
            return null;
        }

        public RoomEventManager GetCurrentRoomEventManager()
        {
            return GetRoomEventManager(currentRoom);
        }

        public void SetFollower(NPCBehavior n)
        {
            mFollower = n;
        }
        public void ClearFollower()
        {
            mFollower = null;
        }

        public string GetFollowerName()
        {
            if (mFollower)
                return mFollower.transform.name;
            // With no follower it returns the literal text "null", not a null reference.
            return "null";
        }

        public void SetUnlockedItem(Item i)
        {
            unlockedItem = i;
        }

        public void UnlockFullOutfit(int x)
        {
            //all unlocks will add to these lists
            //however long as the lists (mUnlockedHair) haven't seen it
            //(and we haven't nededed to unlock it outside of the store)
            //unlock the whole outfit here
            if (!mUnlockedOutfit.Contains(x) && !saveFile.Outfits[x])
            {
                // Records x in both the outfit and hair lists, shows the unlock panel and writes
                // the unlock to the save file.
                if (!mUnlockedOutfit.Contains(x))
                    mUnlockedOutfit.Add(x);

                if (!mUnlockedHair.Contains(x))
                    mUnlockedHair.Add(x);

                FindObjectOfType<OutfitUnlockPanel>().ShowUnlockOutfit(x);

                saveFile.UnlockOutfit(x);
                // AllOutfits is requested when the save reports 30 outfits in total.
                if (saveFile.TotalOutfits() == 30)
                {
                    SteamScript.UnlockAchievement("AllOutfits");
                }
            }
        }

        public void UnlockMonstermon(int x)
        {
            // Skips monstermon already unlocked this session or in the save, so the panel and
            // achievements only fire on a new unlock. FirstMonstermon is requested on every new
            // one.
            if (!mUnlockedMonstermon.Contains(x) && !saveFile.Monstermon[x])
            {
                SteamScript.UnlockAchievement("FirstMonstermon");
                FindObjectOfType<MonstermonUnlockPanel>().ShowUnlockMonstermon(x);
                saveFile.UnlockMonstermon(x);
                mUnlockedMonstermon.Add(x);
                if (saveFile.TotalMonstermon() == 50)
                {
                    SteamScript.UnlockAchievement("AllMonstermon");
                }
                if (saveFile.BeatAllBattles())
                {
                    SteamScript.UnlockAchievement("AllBattles");
                }
            }
        }

        public List<int> GetOutfitUnlocks()
        {
            return mUnlockedOutfit;
        }

        public List<int> GetMonstermonUnlocks()
        {
            return mUnlockedMonstermon;
        }

        public void StartMonstermonBattle()
        {
            StartCoroutine(WaitLoadMonstermon());
        }

        IEnumerator WaitLoadMonstermon()
        {
            AudioController.instance.PlaySound("MonstermonBattleStart");
            // A copy of the transition material is assigned back, so changing _Cutoff does not
            // alter the shared material asset.
            Material m = new Material(FindObjectOfType<SimpleBlit>().TransitionMaterial);
            FindObjectOfType<SimpleBlit>().TransitionMaterial = m;
            PlayerController p = FindObjectOfType<PlayerController>();
            // Runs 50 frames with cutoff going 0, 0.02 … 0.98, and re-asserts MonstermonState each
            // frame.
            for (int i = 0; i < 50; i++)
            {
                p.SetPlayerState(PlayerState.MonstermonState);
                m.SetFloat("_Cutoff", i * .02f);
                yield return null;
            }
            // The battle scene is loaded additively, and the cutoff is reset once loading
            // completes.
            AsyncOperation level = SceneManager.LoadSceneAsync("Monstermon", LoadSceneMode.Additive);
            yield return level;
            m.SetFloat("_Cutoff", 0);
        }
    }
}
