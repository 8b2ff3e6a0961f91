/*
 * Loads the player's save from PlayerPrefs at startup. When the device is online, it then logs
 * into PlayFab and either uploads that save or replaces it with the cloud copy. Login uses email
 * when cloud credentials are stored, and a device or custom ID otherwise. m_dataLoaded gates the
 * autosave in Update; it is set once the offline path, a cloud save or load callback, or an error
 * finishes. Local and cloud copies share one key, and the cloud copy never carries the password,
 * which is restored locally after a cloud load. LoginSuccessful, LoadComplete and Error let other
 * code react to each stage.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;
using GameDataEditor;
using System;
using DG.Tweening;

public class DataController : Controller
{
    /// <summary>
    /// Seconds between autosaves: m_saveTimer accumulates Time.deltaTime, so once data is loaded
    /// save(true) runs roughly every 10 seconds.
    /// </summary>
    protected const float SAVE_DELAY = 10;
    protected float m_saveTimer;

    public const string TITLE_ID = "YOUR_PLAYFAB_TITLE_ID";
    /// <summary>
    /// Used both as the PlayerPrefs key and as the PlayFab user-data key, so local and cloud saves
    /// live under the same name.
    /// </summary>
    protected const string player_data_file = "player-data-v0.66.7";

    /// <summary>
    /// When set, openLocalSave ignores any stored save and overwrites it with a fresh PlayerData.
    /// </summary>
    public bool m_resetData;

    public bool m_unlockAll;

    public string m_log;

	public PlayerData playerData;

	/// <summary>
	/// Stays false until loading, or the first cloud exchange, finishes; Update does not autosave
	/// before then.
	/// </summary>
	[HideInInspector]
	public bool m_dataLoaded = false;

	//popup
	private GenericPopupChoice m_popup;

    //events
	public event Action LoginSuccessful = () => { };
	/// <summary>
	/// Events start with empty delegates so they can be invoked without a null check.
	/// </summary>
	public event Action LoadComplete = () => { };
	public event Action<PlayFabError> Error = (PlayFabError p_error) => { };

	public override void onApplicationAwake() 
	{
		// Cleared before loading so the autosave cannot run while a login is still pending.
		m_dataLoaded = false;
		load();
	}

    private void Update()
    {
        if (m_dataLoaded == false) return;

        m_saveTimer += Time.deltaTime;
        if (m_saveTimer >= SAVE_DELAY)
        {
            // The timer resets even when save returns early, so a skipped save is retried a full
            // SAVE_DELAY later.
            m_saveTimer = 0;
			save(true);
        }
    }

    public void load() 
	{
		string path = "gde_data";
		// On failure this returns before the local save is read, so m_dataLoaded stays false and
		// Update never autosaves.
		if (!GDEDataManager.Init(path, false))
		{
            Log("Could not load game data correctly!");
			return;
		}

		openLocalSave();

		// Offline, the local save is final and loading completes at once; online, the login
		// callbacks set m_dataLoaded later.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			m_dataLoaded = true;
		}
		else
		{
			if (IsCloudSaveSetup()) 
			{
				LoginSolvavanAccount();
			}
			else
			{
				LoginWithDeviceID();
			}
		}
	}

	public bool IsCloudSaveSetup()
	{
		// All three fields are required: with email and password stored but an empty playFabId,
		// load falls back to the device ID login.
		return !String.IsNullOrEmpty(playerData.email) && 
			!String.IsNullOrEmpty(playerData.password) && 
			!String.IsNullOrEmpty(playerData.playFabId);
	}

    private void openLocalSave()
    {
        string fileString = PlayerPrefs.GetString(player_data_file, string.Empty);

        // A missing entry reads as string.Empty, so a first launch and m_resetData both take the
        // fresh-data branch.
        if (string.IsNullOrEmpty(fileString) || m_resetData)
        {
            playerData = new PlayerData();
            // The fresh data is stored immediately, so the next launch finds a save even if save
            // never runs.
            fileString = JsonUtility.ToJson(playerData);
            PlayerPrefs.SetString(player_data_file, fileString);
        }
        else
        {
            playerData = JsonUtility.FromJson<PlayerData>(fileString);
        }

        // Runs on both the fresh and the deserialized data.
        playerData.initialize();
    }

    public void save(bool p_sendToCloud)
    {
        if (playerData == null) { return; }
        if (m_stateController == null) { return; }
        // No saving during the GAME_UPDATE state.
        if (m_stateController.currentState == StateDefinition.GAME_UPDATE) { return; }

        string jsonString = JsonUtility.ToJson(playerData);

        PlayerPrefs.SetString(player_data_file, jsonString);
        // Flushes PlayerPrefs to disk rather than leaving the write in memory.
        PlayerPrefs.Save();

        // The upload needs the caller's request, an active session and connectivity. Otherwise
        // loading counts as complete right away; on the upload path OnPlayfabSavedData sets the
        // flag instead.
        if (p_sendToCloud && PlayFabClientAPI.IsClientLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable)
            saveToPlayfab();
        else
            m_dataLoaded = true;

        // With stored credentials but no session, each save while online retries the email login,
        // so autosave keeps retrying about every SAVE_DELAY seconds.
        if (IsCloudSaveSetup() && !PlayFabClientAPI.IsClientLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable)
        {
            LoginSolvavanAccount();
        }
    }


    /************************************************************************************* 

        LOGIN METHODS

    **************************************************************************************/
    public void LoginWithDeviceID()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) 
        {
            LoginWithIOSDeviceIDRequest request = new LoginWithIOSDeviceIDRequest();
            // Asks PlayFab to create an account only until OnPlayfabLoadedData has marked this
            // device as registered.
            request.CreateAccount = !playerData.deviceIdRegistered;

            request.DeviceId = SystemInfo.deviceUniqueIdentifier;
            request.DeviceModel = SystemInfo.deviceModel;

            request.OS = SystemInfo.operatingSystem;
            request.TitleId = TITLE_ID;
            // Requesting user data in the login result lets OnLoggedInSuccessful decide between
            // uploading and downloading without another call.
            request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
            request.InfoRequestParameters.GetUserData = true;

            PlayFabClientAPI.LoginWithIOSDeviceID(request, OnLoggedInSuccessful, OnLoggedInFailed, null);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest();
            request.CreateAccount = !playerData.deviceIdRegistered;

            request.AndroidDeviceId = SystemInfo.deviceUniqueIdentifier;
            request.AndroidDevice = SystemInfo.deviceModel;

            request.OS = SystemInfo.operatingSystem;
            request.TitleId = TITLE_ID;
            request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
            request.InfoRequestParameters.GetUserData = true;

            PlayFabClientAPI.LoginWithAndroidDeviceID(request, OnLoggedInSuccessful, OnLoggedInFailed, null);
        }
        else
        {
            // Platforms other than iOS and Android log in with a fixed custom ID instead of a
            // device identifier.
            Log("LOGGING IN WITH CUSTOM ID");
            LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
            request.CreateAccount = !playerData.deviceIdRegistered;
            request.CustomId = "editor2";
            request.TitleId = TITLE_ID;
            request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
            request.InfoRequestParameters.GetUserData = true;

            PlayFabClientAPI.LoginWithCustomID(request, OnLoggedInSuccessful, OnLoggedInFailed, null);
        }
    }

    public void LoginSolvavanAccount()
    {
        Log("LOGGING ON USING THE SOLVAVAN ACCOUNT:" + playerData.email);
        LoginWithEmailAddressRequest request = new LoginWithEmailAddressRequest();
        request.Email = playerData.email;
        request.Password = playerData.password;
        request.TitleId = TITLE_ID;
        request.InfoRequestParameters = new GetPlayerCombinedInfoRequestParams();
        request.InfoRequestParameters.GetUserData = true;

        PlayFabClientAPI.LoginWithEmailAddress(request, OnLoggedInSuccessful, OnLoggedInFailed, null);
    }

    /// <summary>
    /// Records the username and PlayFab id from a registration result, then uploads the current
    /// save to the new account.
    /// </summary>
    public void CreatedAccount(RegisterPlayFabUserResult p_result)
    {
        Log("Account successfully created");

        playerData.username = p_result.Username;
        playerData.playFabId = p_result.PlayFabId;

        saveToPlayfab();
    }

    private void OnLoggedInSuccessful(LoginResult result)
    {
        Log("Login Successful");

        LoginSuccessful();

        // New accounts, or accounts with no entry under the save key, receive the local save;
        // otherwise the cloud copy is fetched. For example, a first device login with NewlyCreated
        // true uploads.
        if (result.NewlyCreated || result.InfoResultPayload == null || result.InfoResultPayload.UserData == null || !result.InfoResultPayload.UserData.ContainsKey(player_data_file))
        {
            Log("SAVING FROM LOGIN");
            saveToPlayfab();
        }
        else
        {
            Log("LOADING FROM LOGIN");
            loadPlayfabData();
        }
    }

    private void OnLoggedInFailed(PlayFabError error)
    {
        Log("LOGIN FAILED");

        OnPlayfabError(error);
    }


    /************************************************************************************* 

        CLOUD SAVE METHODS

     **************************************************************************************/


    public void saveToPlayfab()
    {
        Log("Saving User Data");

        var request = new UpdateUserDataRequest();
        // The JSON round trip yields a separate object, so clearing its password leaves the
        // in-memory playerData untouched.
        PlayerData cloudData = JsonUtility.FromJson<PlayerData>(JsonUtility.ToJson(playerData));
        cloudData.password = null; // the password stays on this device only
        string loginData = JsonUtility.ToJson(cloudData);
        request.Data = new Dictionary<string, string>() { { player_data_file, loginData } };
        request.Permission = UserDataPermission.Private;

        PlayFabClientAPI.UpdateUserData(request, OnPlayfabSavedData, OnPlayfabError, null);
    }

    private void OnPlayfabSavedData(UpdateUserDataResult p_result)
    {
        m_dataLoaded = true;
    }

    public void loadPlayfabData()
    {
        Log("Loading user data...");
        var request = new GetUserDataRequest()
        {
            Keys = new List<string>() { player_data_file }
        };
        PlayFabClientAPI.GetUserData(request, OnPlayfabLoadedData, OnPlayfabError);
    }

    private void OnPlayfabLoadedData(GetUserDataResult p_result)
    {
        Log("Load complete!");
        m_dataLoaded = true;
        // Kept aside because the cloud copy has no password and replaces playerData below.
        string password = playerData.password;

        if (p_result.Data.ContainsKey(player_data_file))
        {
            UserDataRecord record = p_result.Data[player_data_file];
            playerData = JsonUtility.FromJson<PlayerData>(record.Value);
        }
        else
        {
            // An empty result resets to default player data.
            playerData = new PlayerData();
        }

        playerData.initialize();
        playerData.password = password;

		// Set after the reload, so later device logins stop requesting account creation.
		playerData.deviceIdRegistered = true;
		// Listeners see the restored password and registration flag. save(true) then writes the
		// merged data locally and sends it back to the cloud.
		LoadComplete();

        // Cloud - Save to Cloud
        save(true);        
    }

    private void OnPlayfabError(PlayFabError p_error)
    {
        Log(p_error.GenerateErrorReport(), true);
        // Errors still mark loading complete, so the game continues with the local save and
        // autosave starts.
        m_dataLoaded = true;
        Error(p_error);
    }

    private void Log(string p_log, bool p_error = false)
    {
        // m_log keeps the most recent message, error or not.
        m_log = p_log;
        if (p_error) Debug.LogError(m_log); else Debug.Log(m_log);
    }
}
