/*
 * Keeps the list of play sessions. At construction it loads them from one binary file per session
 * under the persistent data path. A session becomes current when its quest state and inventory are
 * fed to Quest and InventoryManager and its scene is requested. Saving copies the live quest
 * state, inventory and active scene name back into the current session and rewrites that session's
 * file. A save runs on quest-state entry, on a later gameplay scene entry, on application quit or
 * on request, and is skipped for cheat sessions. Entering a gameplay scene before any StartSession
 * builds a mock session instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using System.Linq;
using UnitySceneManager = UnityEngine.SceneManagement.SceneManager;
using CakewalkIoC;
using CakewalkIoC.Injection;
using CakewalkIoC.Signal;


public class GameSession
{
	readonly string CatalogueName = "GameSessions";
	readonly string newGameStartLevel = "OceanLake01";

	/// <summary>
	/// Used only as the initial capacity of Sessions; nothing here refuses a further session.
	/// </summary>
	const int maxNumSession = 3;

	Quest quest;
	InventoryManager inventoryManager;

	Session CurrentSession;
	RGOmniataTracking tracking;
    /// <summary>
    /// Decides whether OnEnterGamePlayScene builds a mock session (false) or saves (true).
    /// </summary>
    bool isInitialized;
    /// <summary>
    /// While true, SaveSession returns at once, so mock and cheat sessions never reach disk.
    /// </summary>
    bool isCheating;

	#region Properties

	public Signal<int> SessionDeletedSignal { get; private set; }
	public Signal<bool> SimpleCastingChangedSignal { get; private set; }
	public List<Session> Sessions { get; private set; }

	#endregion

	public GameSession(Quest quest, InventoryManager inventoryManager,RGOmniataTracking tracking)
	{
		Sessions = new List<Session> (maxNumSession);
		this.quest = quest;
		this.inventoryManager = inventoryManager;
		this.tracking = tracking;
		SessionDeletedSignal = new Signal<int> ();
		SimpleCastingChangedSignal = new Signal<bool> ();

		quest.EnterQuestStateSignal.AddListener (OnEnterQuestState);
		EnterGamePlayScene.Enter.AddListener (OnEnterGamePlayScene);
        ApplicationEvent.Quit.AddListener(SaveSession);

        LoadSessionsFromDisk ();
        isInitialized = false;
        isCheating = false;

    }


    /// <summary>
    /// Loads sessions that are saved to the disk.
    /// </summary>
    void LoadSessionsFromDisk()
	{
		// A missing directory is created, so a first run yields an empty list instead of an
		// exception from GetFiles.
		DirectoryInfo directory = new DirectoryInfo (Application.persistentDataPath+"/"+CatalogueName);
		if (!directory.Exists) 
		{
			Directory.CreateDirectory (Application.persistentDataPath+"/"+CatalogueName);
		}
		FileInfo[] fileInfos = directory.GetFiles ();
		// Every file in the directory is read as a session, whatever its name. One that fails to
		// deserialize is logged and skipped, so the rest still load.
		foreach (FileInfo fileInfo in fileInfos) 
		{
			FileStream file = fileInfo.Open(FileMode.Open);
			BinaryFormatter bf = new BinaryFormatter ();
			try
			{
				var session = (Session)bf.Deserialize(file);
				Sessions.Add(session);
			}
			catch(Exception e)
			{
				Debug.LogError ("Unable to deserialize saved gamesession: " + e);
			}
			file.Close ();
		}
	}

	public void StartSession(int sessionId)
	{
		// The id decides the path. A loaded session with that id is resumed; otherwise a new
		// session is created under that same id in OceanLake01.
		var session = Sessions.FirstOrDefault (s => s.Id == sessionId);
        // Set before any scene load is requested, so the following OnEnterGamePlayScene saves
        // rather than building a mock session.
        isInitialized = true;
        quest.Reset();
        if (session!=null)
		{
			ContinueSession (session);
            tracking.TrackIntroEvent("Continue");
        }
		else
		{
			CreateNewSession (newGameStartLevel, sessionId,false);
            tracking.TrackIntroEvent("NewGame");
        }
	}

	public void CreateNewSession( string startLevel, int sessionId,bool cheating)
	{
        isCheating = cheating;
        Session session = new Session ();
		session.Id = sessionId;
		CurrentSession = session;
		// Null makes both initializers build fresh state. The session's QuestState, Inventory and
		// Scene stay unset until the first SaveSession fills them.
		quest.InitializeQuest (null);
		inventoryManager.InitializeInventory (null);
		session.SimpleCastingMode = false;

		Sessions.Add (CurrentSession);
		LoadScene.LoadSceneSignal.Dispatch (startLevel);
	}

	/// <summary>
	/// Gets the progress of the quest for the give session.
	/// </summary>
	/// <returns>The quest progress.</returns>
	/// <param name="sessionId">Session identifier.</param>
	public float GetQuestProgress(int sessionId)
	{
		// An unknown id yields 0 progress rather than throwing; the counting methods below behave
		// the same way.
		Session session = Sessions.FirstOrDefault (s => s.Id == sessionId);
		if (session == null)
			return 0;
		return quest.GetProgress (session.QuestState);
	}

	public int GetNumUniqueCaughtFish(int sessionId)
	{
		Session session = Sessions.FirstOrDefault (s => s.Id == sessionId);
		if (session == null)
			return 0;
		return session.Inventory.FishRecords.Count;
	}

	public int GetNumUniqueCaughtQuestFish()
	{
		Session session = Sessions.FirstOrDefault (s => s.Id == CurrentSession.Id);
		if (session == null)
			return 0;
		return session.Inventory.FishRecords.Where (ft => IsQuestFish (ft.Key)).Count();
	}

	public int GetNumUniqueCaughtQuestFish(int sessionId)
	{
		Session session = Sessions.FirstOrDefault (s => s.Id == sessionId);
		if (session == null)
			return 0;
		return session.Inventory.FishRecords.Where (ft => IsQuestFish (ft.Key)).Count();
	}

	public bool GetIsSimpleCasting()
	{
		Session session = Sessions.FirstOrDefault (s => s.Id == CurrentSession.Id);
		if (session == null)
			return false;
		return session.SimpleCastingMode;
	}

	public void SetCastingModeSimple(bool enabled)
	{
		Session session = Sessions.FirstOrDefault (s => s.Id == CurrentSession.Id);
		if (session == null)
			return;
		session.SimpleCastingMode = enabled;
		SimpleCastingChangedSignal.Dispatch (session.SimpleCastingMode);
	}

	/// <summary>
	/// Returns false for the ten listed types and true for every other type. The
	/// GetNumUniqueCaughtQuestFish overloads count only recorded types outside this list.
	/// </summary>
	private bool IsQuestFish(FishType fish)
	{
		if (fish == FishType.ShamanPerch ||
		   fish == FishType.SilverbackMullet ||
		   fish == FishType.MonarchPomfret ||
		   fish == FishType.BengalTigerFish ||
		   fish == FishType.OrangutangMoray ||
		   fish == FishType.GalaxyShiner ||
		   fish == FishType.FlyingFugu ||
		   fish == FishType.BagheeraBurbot ||
		   fish == FishType.RiverQueenFish ||
		   fish == FishType.BananaFish)
			return false;
		
			return true;
	}

	public void ManuallySaveSession()
	{
		SaveSession ();
	}


	void ContinueSession(Session session)
	{
		CurrentSession = session;
		quest.InitializeQuest (session);
		inventoryManager.InitializeInventory (session);
        // A session saved in the credits scene (either capitalisation) resumes in OceanLake01
        // instead.
        if (session.Scene == "Credits" || session.Scene == "credits")
        {
            LoadScene.LoadSceneSignal.Dispatch("OceanLake01");
        }

        else
        {
            LoadScene.LoadSceneSignal.Dispatch(session.Scene);
        }
	}


    void OnEnterGamePlayScene(string sceneName)
    {
        if (!isInitialized)
        {
            Debug.Log("Creating mock gamesession.");
            isCheating = true;
            // The mock session gets id -1 and is added to Sessions, but isCheating keeps it from
            // being saved.
            Session cheatSession = CreateCheatSession(sceneName);
            CurrentSession = cheatSession;
            Sessions.Add(cheatSession);
            quest.InitializeQuest(cheatSession);
            inventoryManager.InitializeInventory(cheatSession);
            isInitialized = true;
        }
        else
        {
            SaveSession();
        }
    }

        void OnEnterQuestState(QuestState questState)
	{
		SaveSession ();
	}

	/// <summary>
	/// Also skipped when no session is current, for example after the current one was deleted. The
	/// file is named by the session id alone, so each save replaces that session's earlier file. A
	/// write failure is rethrown, wrapped in a new Exception.
	/// </summary>
	void SaveSession()
	{
        if (isCheating || CurrentSession == null)
            return;
		CurrentSession.QuestState = quest.CurrentState;
		CurrentSession.Inventory = inventoryManager.Inventory;
		CurrentSession.Scene = UnitySceneManager.GetActiveScene().name;
        
		try
		{
			BinaryFormatter bf = new BinaryFormatter ();
			using (FileStream file = File.Create (Application.persistentDataPath +"/"+ CatalogueName +"/"+ CurrentSession.Id)) {
				bf.Serialize (file, CurrentSession);
			}
		} 
		catch( Exception e)
		{
			throw new Exception ("Unable to save gamesession: " + e);
		}
	}

	public void DeleteSession(int sessionId)
	{
		// The id is used as the search pattern, matching the file name SaveSession writes. No
		// match throws before anything is changed.
		string[] sessionFilePath = Directory.GetFiles (Application.persistentDataPath +"/"+ CatalogueName, sessionId.ToString ());

		if (sessionFilePath.Length < 1)
			throw new FileNotFoundException ("GameSession file with id "+sessionId+" does now exist.");
		try 
		{
			File.Delete(sessionFilePath[0]);
		}
		catch(Exception e)
		{
			throw new Exception ("Unable to delete GameSession file: "+sessionFilePath[0], e);
		}

		// The file has already been deleted here, so an id missing from the list throws only after
		// the deletion.
		Session session = Sessions.FirstOrDefault (s => s.Id == sessionId);
		if (session == null)
			throw new ArgumentException("Gamesession object with id "+sessionId+"does not exist.");
		// Clearing CurrentSession turns later saves into no-ops instead of recreating the deleted
		// file.
		if (CurrentSession != null && CurrentSession.Id == sessionId)
			CurrentSession = null;
		Sessions.Remove (session);

		SessionDeletedSignal.Dispatch (sessionId);

	}

    /// <summary>
    /// Builds the in-memory mock session. It has id -1, six location licenses, the first rod,
    /// bobber and reel, 99000 money, and baits Bait1 ×1, Bait2 ×2 and BaitIAP1 ×2, and it starts in
    /// the given scene.
    /// </summary>
    Session CreateCheatSession(string startScene)
    {
        var session = new Session();
        session.Id = -1;
        session.Inventory = new Inventory();
        session.Inventory.Licenses.Add(Location.Beach);
        session.Inventory.Licenses.Add(Location.Swamp);
        session.Inventory.Licenses.Add(Location.Shop01);
        session.Inventory.Licenses.Add(Location.CherryFalls);
        session.Inventory.Licenses.Add(Location.SurfShop01);
        session.Inventory.Licenses.Add(Location.Cave);
        session.Inventory.Rod = RodType.Rod1;
        session.Inventory.Bobber = BobberType.Bobber1;
        session.Inventory.Reel = ReelType.Reel1;
        session.Inventory.Money = 99000;
        session.Inventory.Baits.Add(BaitType.Bait1, 1);
        session.Inventory.DefaultBait = BaitType.Bait1;
        session.Inventory.Baits[BaitType.Bait2] = 2;
        session.Inventory.Baits[BaitType.BaitIAP1] = 2;
        QuestCondition condition = new FishCondition(FishType.SkullBass, FishStar.Three, 9999, string.Empty);
        session.QuestState = new QuestState("FinishedGame", -1, "None", condition, true, string.Empty, string.Empty, string.Empty, Location.None);
        session.Scene = startScene;
        return session;
    }
}

/// <summary>
/// BinaryFormatter writes the whole object graph, so the Inventory and QuestState types it holds
/// must be serializable as well.
/// </summary>
[Serializable]
public class Session
{
	public int Id { get; set; }
	public QuestState QuestState { get; set; }
	public Inventory Inventory { get; set; }
	public string Scene { get; set; }
	public bool SimpleCastingMode { get; set; }
}
