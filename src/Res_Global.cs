/*
 * Loads named resources for each DownloadType, either from prefabs assigned in the inspector or as
 * asset bundles fetched with WWW from a server root or a local path, and hands results to callers
 * through DownloadRequest objects. One Res_Global instance, kept across scene loads, fills static
 * tables on Awake: a DownloadData for each enum value and a name-to-prefab table built from the
 * DataContainers. The static request methods check those prefabs first; ResourceHandler then
 * queues a request by name, answers it from an earlier finished or failed request, or chains it as
 * a waiter. A coroutine started in OnEnable polls newRequestsCount every frame, DownloadsHandler
 * starts LoadResource for requests still marked Requested, and LoadResource fills the storage and
 * calls SendUpdate, which reaches the callback and every waiter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public enum DownloadStatus { None, Requested, Loading, Completed, Error }
public enum DownloadContentType { AssetBundle, StreamedScene, File }
public delegate void ReturnFunction(DownloadRequest request);

/// <summary>
/// Tracks one named load: its status, progress, resource and optional callback, plus waiter
/// requests for the same name that mirror its status, progress, resource and errors.
/// </summary>
public class DownloadRequest
{
	DownloadHeader header;
	DownloadStatus status = DownloadStatus.None;
	List<DownloadRequest> waiters = new List<DownloadRequest>();
	DownloadContentType contentType = DownloadContentType.AssetBundle;
	/// <summary>
	/// SendUpdate calls returnFunction only when this is true. The two constructors that take a
	/// callback set it true; the other two set it false.
	/// </summary>
	bool returned;
	bool saveLocally = true;
	float progress;
	UnityEngine.Object returnedBundle;
	string error;
	ReturnFunction returnFunction;
	bool loadLocally ;


	public DownloadRequest (string name) 
	{
		// The header gets Id 0 and DownloadType.None.
		SetUp(new DownloadHeader(name, 0, DownloadType.None), false, null);
	}

	public DownloadRequest (DownloadHeader header) 
	{
		// The returnFunction passed here is this object's own field, which has not been set yet,
		// so this request has no callback and is not returned.
		SetUp(header, false, returnFunction);
	}

	public DownloadRequest (string name, DownloadType type, ReturnFunction returnFunction) 
	{
		SetUp(new DownloadHeader(name, 0, type), true, returnFunction);
	}

	public DownloadRequest (DownloadHeader header, ReturnFunction returnFunction) 
	{
		SetUp(header, true, returnFunction);
	}


	public bool isReturned
	{
		get {return returned;}
	}

	public int Id
	{
		get {return header.Id;}
	}

	public string Name
	{
		get {return header.name;}
	}

	public DownloadType Type
	{
		get {return header.type;}
	}

	public DownloadStatus Status
	{
		get {return status;}
	}

	/// <summary>
	/// A write-only setter that applies the status to every waiter, recursively through their own
	/// waiters.
	/// </summary>
	public DownloadStatus SetStatus
	{
		set 
		{
			status = value;
			foreach (DownloadRequest waiter in waiters) 
			{
				waiter.SetStatus = value;
			}
		}
	}

	public float Progress
	{
		get {return progress;}
	}
		
	public float SetProgress
	{
		set 
		{
			progress = value;
			foreach (DownloadRequest waiter in waiters) 
			{
				waiter.SetProgress = progress;
			}
		}
	}

	/// <summary>
	/// The request jumps straight to Completed at progress 1 without passing through Loading. The
	/// SendUpdate call means a returned request's callback fires before the caller regains control.
	/// </summary>
	public void SetFromStorage(UnityEngine.Object resource)
	{
		status = DownloadStatus.Completed;
		progress = 1f;
		returnedBundle = resource;
		SendUpdate(returnedBundle);
	}

	public UnityEngine.Object Resource
	{
		get {return returnedBundle;}
	}

	public List<DownloadRequest> Waiters 
	{
		get {return waiters;}
	}

	/// <summary>
	/// Stores the resource even when the request is not returned; the callback fires only for
	/// returned requests, the waiters hear every update.
	/// </summary>
	public void SendUpdate(UnityEngine.Object resource) 
	{
		returnedBundle = resource;

		if (isReturned) {
			if (returnFunction != null) 
			{
				returnFunction(this);	
			}
			else 
			{
				// A request built as returned but given a null callback is switched to Error here;
				// its waiters still receive the update below.
				string error = "Error | Res_Global Loader | Null Return Function  Name " + Name + " Number ";
				SetError(error);
			}
		}

		foreach (DownloadRequest waiter in waiters) 
		{
			waiter.SendUpdate(returnedBundle);
		}
	}

	public void AddWaiter(DownloadRequest newWaiter)
	{
		waiters.Add(newWaiter);
	}

	/// <summary>
	/// Status is reset to Requested, which is the state DownloadsHandler looks for when it starts
	/// loads.
	/// </summary>
	public void SetUp(DownloadHeader header, bool isReturned, ReturnFunction returnFunction) 
	{
		this.header = header;
		this.returnFunction = returnFunction;
		status = DownloadStatus.Requested;
		returned = isReturned;
	}

	/// <summary>
	/// The message and the Error status are pushed down through the whole waiter tree, and each
	/// level logs the message.
	/// </summary>
	public void SetError(string error) 
	{
		this.error = error;
		status = DownloadStatus.Error;
		Debug.Log(error);
		foreach (DownloadRequest waiter in waiters) 
		{
			waiter.SetError(error);
			waiter.SetStatus = DownloadStatus.Error;
		}
	}



	public DownloadContentType SetContentType 
	{
		set { contentType = value;}
	}

	public DownloadContentType GetContentType 
	{
		get { return contentType;}
	}

	public bool SaveLocally 
	{
		get { return saveLocally;}
	}
	public bool LoadLocally
	{
		get { return loadLocally;}
	}
	/// <summary>
	/// When set, LoadResource tries the local file path first; LoadResource clears the flag after
	/// every attempt.
	/// </summary>
	public bool SetLoadLocally
	{
		set {loadLocally = value;}
	}
}
		
public class Res_Global : MonoBehaviour
{
    const string UNITY_BUNDLE_EXTENSION = ".unity3d";
	public DataContainer[] dataContainer;
	/// <summary>
	/// GetPathToResource appends the name, a type suffix and the extension, e.g. resName "x" with
	/// ContentPack gives the root followed by "x_content.unity3d".
	/// </summary>
	public string bundleServerRoot = "https://bundles.example/upload/game/Bundles/";

	/// <summary>
	/// Counts LoadResource coroutines still running: it goes up on entry and down at the end.
	/// </summary>
	uint loadingsCount = 0;

	static bool DEBUG = true;
	static string error = string.Empty;
	/// <summary>
	/// Shared by all types. It is raised for each newly queued name and lowered as DownloadsHandler
	/// starts loads. It is reset to zero once a scan finds nothing to start, and the polling loop
	/// only scans while it is above zero.
	/// </summary>
	static uint newRequestsCount = 0;
	bool setProgress = true;
	bool sendProgress = true;
	/// <summary>
	/// InitDownloadData adds an entry here for every DownloadType value, so lookups by type find a
	/// table once Init has run.
	/// </summary>
	static Dictionary<DownloadType, DownloadData> downloadData = new Dictionary<DownloadType, DownloadData>();
	/// <summary>
	/// Inspector prefabs, keyed by type and then by object name; the GetPrefab methods check these
	/// before any download.
	/// </summary>
	static Dictionary<DownloadType, Dictionary<string, GameObject>> storedData = new Dictionary<DownloadType, Dictionary<string, GameObject>>();
	static Dictionary<DownloadType, GameObject> defaultData = new Dictionary<DownloadType, GameObject>();


	public static Res_Global link = null;

    void Awake() 
	{
		Init();
	}

	/// <summary>
	/// A second instance only removes this component; Init stops there, since the static tables
	/// are already filled.
	/// </summary>
	void CheckForExistedReference()
	{
		if (link != null) 
		{
			error = " Res_Global -> Init Res_Global  |  Such Object Exist !!!";
			SetException(error, true);
			Destroy(this);
			return;
		}

		link = this;
		DontDestroyOnLoad(this);
	}

	void Init()
	{
		CheckForExistedReference();
		// A second instance returns here because running InitDownloadData again would throw:
		// Dictionary.Add rejects keys that are already present.
		if (link != this) return;
		InitDownloadData();
		SetStorage();
	}

	void InitDownloadData()
	{
		var values = Enum.GetValues(typeof(DownloadType));

		foreach (DownloadType downloadType in values) 
		{
			downloadData.Add(downloadType, new DownloadData());
		}
	}

	/// <summary>
	/// Containers that share a type are merged into one name table, and a later container's default
	/// prefab replaces an earlier one. Null items are logged and skipped. When a name repeats
	/// within a type, the first prefab stays and the later ones are logged and skipped.
	/// </summary>
	void SetStorage() 
	{
		foreach (var container in dataContainer) 
		{
			if (container.defaultPrefab != null) 
			{
				downloadData[container.type].defaultPrefab = container.defaultPrefab;
			}

			DownloadType containerType = container.type;
			if (!storedData.ContainsKey(containerType)) 
			{
				storedData.Add(containerType, new Dictionary<string, GameObject>());
			}
				
			foreach (var item in container.container)
			{
				if (item == null) 
				{
					error = " Res_Global -> SetStorage  |  Null Reference";
					SetException(error, true);
					continue;
				}

				// The key is the prefab's object name, which a resName passed to GetPrefab must
				// match exactly.
				string prefabName = item.name;
				Debug.Log("Adding to storedData: " + prefabName);
				if (storedData[containerType].ContainsKey(prefabName)) 
				{
					error = " Res_Global -> SetStorage " + prefabName + " |  Object With Such Name Exist In Storage";
					SetException(error, true);
					continue;
				}
					
				storedData[containerType].Add(prefabName, item);
			}
		}
	}


	/// <summary>
	/// The Id argument is not used; the header always gets Id 0. RequestFile below builds its
	/// header the same way.
	/// </summary>
	public static void RequestStreamedScene(string resName, int Id, DownloadType type, ReturnFunction returnFunction)
	{
		DownloadHeader downloadHeader = new DownloadHeader(resName, 0, type);
		DownloadRequest downloadStreamedSceneReq = new DownloadRequest(downloadHeader, returnFunction)
		{
			SetContentType = DownloadContentType.StreamedScene
		};
		ResourceHandler(downloadStreamedSceneReq, downloadData[type]);
	}

	public static void RequestFile (string resName, int Id, DownloadType type, ReturnFunction returnFunction) 
	{
		DownloadHeader downloadHeader = new DownloadHeader(resName, 0, type);
		DownloadRequest downloadFileReq = new DownloadRequest(downloadHeader, returnFunction)
		{
			SetContentType = DownloadContentType.File
		};

		ResourceHandler(downloadFileReq, downloadData[type]);
	}

	public static void GetPrefab(ReturnFunction returnFunction, string resName, DownloadType type)
	{
		GetPrefab(returnFunction, resName, 0, type);
	}

	/// <summary>
	/// A null callback only logs, and nothing is queued. A prefab found in storage answers the
	/// request synchronously and is put in the requests table under resName, replacing any earlier
	/// request of that name. Anything else goes through ResourceHandler.
	/// </summary>
	public static void GetPrefab(ReturnFunction returnFunction, string resName, int Id, DownloadType type)
	{
		if (returnFunction == null) 
		{
			error = " Res_Global -> Get Prefab " + resName + " |  Null Reference Return Function";
			SetException(error, true);
			return;
		}

		Debug.Log("Get Prefab Request " + resName);
		var resource = GetPrefabFromStorage(resName, type);
		var downloadPrefabReq = new DownloadRequest(new DownloadHeader(resName, Id, type), returnFunction);
		var data = downloadData[type];

		if (resource != null) 
		{
			downloadPrefabReq.SetFromStorage(resource);
			data.GetRequests()[resName] = downloadPrefabReq;
			Debug.Log("Resource Getted From Storage");
			
			return;
		}
		
		ResourceHandler(downloadPrefabReq, data);
	}
		
    /// <summary>
    /// Synchronous lookup that returns the stored prefab or an already loaded resource. The first
    /// call for an unknown name queues a request with no callback and Id -1 and returns null, as do
    /// calls made while that name is Requested or Loading, so the caller must ask again later. On
    /// Error it returns the type's default prefab if one was stored; otherwise GetResource logs
    /// that the name was not found and returns null.
    /// </summary>
    public static UnityEngine.Object GetPrefab(string resName, DownloadType type)
    {
        var resource = GetPrefabFromStorage(resName, type);
        
		if (resource != null) 
		{
			return resource;
		}
		 
        // This local variable shadows the static field of the same name, so the field has to be
        // reached through the class name.
        var downloadData = Res_Global.downloadData[type];
		var dataRequests = downloadData.GetRequests();
	    var resourceFindingResult = ResourceExist(resName, dataRequests);

		if (resourceFindingResult == DownloadStatus.None) 
		{
			var prefabRequest = new DownloadRequest(new DownloadHeader(resName, -1, type));
			dataRequests.Add(resName, prefabRequest);
			newRequestsCount++;
		}
		else if (resourceFindingResult == DownloadStatus.Completed || resourceFindingResult == DownloadStatus.Error) 
		{
			var storage = downloadData.GetStorage();
			return GetResource(resName, storage);
		}

		return null;
    }
	public static void ClearAllPrefabs()
	{
		foreach (DownloadType type in downloadData.Keys) 
		{
			ClearPrefabs(downloadData[type], type);
		}
	}

	public static void ClearPrefabs(DownloadType type)
	{
		ClearPrefabs(downloadData[type], type);
	}

	/// <summary>
	/// Loaded objects are destroyed with DestroyImmediate(allowDestroyingAssets: true) only when
	/// their request is Completed. Entries left by a failed request hold the type's default prefab
	/// and fail that check, so the default prefab is not destroyed. Every bundle is then unloaded
	/// together with its loaded objects, and each WWW is disposed. Emptying all three tables lets
	/// these names be requested and downloaded again.
	/// </summary>
	static void ClearPrefabs(DownloadData data, DownloadType type) 
	{
		var downloads = data.GetDownloads();
		var storage = data.GetStorage();
		var dataRequests = data.GetRequests();

		foreach (KeyValuePair<string, UnityEngine.Object> item in storage) 
		{
			if (item.Value != null) 
			{
				// A download that finished after an earlier clear left its entry without a request.
				if (dataRequests.ContainsKey(item.Key) && dataRequests[item.Key].Status == DownloadStatus.Completed) 
				{
					if (DEBUG) 
					{
						Debug.Log("Key To delete " + item.Key);
					}
					UnityEngine.Object.DestroyImmediate(item.Value, true);
				}
			}
		}
		foreach (WWW item in downloads.Values) 
		{
			if (item != null) 
			{
				if (item.assetBundle != null) 
				{
					item.assetBundle.Unload(true);
				}
				item.Dispose();
			}
		}
		


		downloads.Clear();
		storage.Clear();
		dataRequests.Clear();
	}

    /// <summary>
    /// Returns null when the type or the name is absent; a name that maps to a null prefab is also
    /// logged.
    /// </summary>
    static UnityEngine.Object GetPrefabFromStorage(string resName, DownloadType type)
    {
        if (!storedData.ContainsKey(type)) 
		{
            return null;
        }

        if (storedData[type].ContainsKey(resName)) 
		{
            if (storedData[type][resName] == null)
            {
                error = " Res_Global -> Get Prefab From Storage " + resName + " |  Null Reference Prefab In Storage";
                SetException(error, true);
                return null;
            }

            return storedData[type][resName];
        }

        return null;
    }


    /// <summary>
    /// None stands for "no request of this name", since SetUp puts every request in Requested.
    /// </summary>
    static DownloadStatus ResourceExist(string resName, Dictionary<string, DownloadRequest> requests)
    {
        if (requests.ContainsKey(resName))
        {
            return requests[resName].Status;
        }

        return DownloadStatus.None;
    }

    /// <summary>
    /// Both cases return null, but the log tells a missing name apart from a name stored with a
    /// null value.
    /// </summary>
    static UnityEngine.Object GetResource(string resName, Dictionary<string, UnityEngine.Object> storage)
    {
        if (storage.ContainsKey(resName)) {
            if (storage[resName] != null)
            {
                return storage[resName];
            }

            error = " Res_Global -> Get Resource " + resName + " | Resource Reference Is Null";
            SetException(error, true);
            return null;
        }
        error = " Res_Global -> Get Resource " + resName + " | Resource Not Found";
        SetException(error, true);
        return null;
    }

    /// <summary>
    /// Only logs an error when DEBUG and toConsole are both true; nothing is thrown.
    /// </summary>
    static void SetException(string errorMsg, bool toConsole)
    {
        if (DEBUG && toConsole)
        {
            Debug.LogError(errorMsg);
        }
    }


	/// <summary>
	/// Deduplicates by name within a type: new names are queued, finished or failed ones answer the
	/// new request at once, in-flight ones gain a waiter.
	/// </summary>
	static void ResourceHandler(DownloadRequest downloadRequest, DownloadData data)
	{
		Debug.Log("Set Get Prefab Request In Queue " + downloadRequest.Name);
        var requests = data.GetRequests();
        var storage = data.GetStorage();
        var resName = downloadRequest.Name;

		Debug.Log("Check For Exist");
        var resourceFindingResult = ResourceExist(resName, requests);
		Debug.Log("Exist Checked");

		if (resourceFindingResult == DownloadStatus.None) 
		{
			requests.Add(resName, downloadRequest);
			newRequestsCount++;
		}
		else if (resourceFindingResult == DownloadStatus.Completed) 
		{
			// File and scene loads store null under their name, and GetResource would log that as
			// an error, so those requests are answered with null directly.
			if (requests[resName].GetContentType == DownloadContentType.AssetBundle) 
			{
				downloadRequest.SetFromStorage(GetResource(resName, storage));	
			}
			else 
			{
				downloadRequest.SetFromStorage(null);
			}
		}
		else if (resourceFindingResult == DownloadStatus.Error) 
		{
			// A failed name is never retried; the new request gets the failed one's result.
			error = " Res_Global -> Resource Handler " + resName + " | Resource download Failed - Default Resource Setted";
			SetException(error, true);
			downloadRequest.SetStatus = DownloadStatus.Error;
			// For a bundle whose load failed, this is the type's default prefab if it had one;
			// otherwise it is null.
			downloadRequest.SendUpdate(requests[resName].Resource);
		}
		else if (requests.ContainsKey(resName))
		{
			requests[resName].AddWaiter(downloadRequest);
		}
		else 
		{
			error = " Res_Global -> Set Waiter " + resName + " | Resource Not Found";
			SetException(error, true);
		}

	}

    /// <summary>
    /// Types without a case here return an empty string.
    /// </summary>
    string GetPathToResource(string resName, DownloadType type)
    {
        string newPath = string.Empty;
		switch (type)
		{
		case DownloadType.ContentPack:
			newPath = bundleServerRoot + resName + "_content"+UNITY_BUNDLE_EXTENSION;
			break;
		case DownloadType.DataPack:
			newPath = bundleServerRoot + resName + "_data" + UNITY_BUNDLE_EXTENSION;
			break;

		case DownloadType.LangPack:
			newPath = bundleServerRoot + resName + "_lang" + UNITY_BUNDLE_EXTENSION;
			break;
		}

        return newPath;
    }

    /// <summary>
    /// No type suffix is added here; instead the type name becomes a folder, e.g. DataPack "x"
    /// gives dataPath + "/DataPack/x.unity3d".
    /// </summary>
    string GetLocalPathToResource(string resName, DownloadType type)
    {
		string newPath = Application.dataPath + "/" + Enum.GetName(typeof(DownloadType), type) + "/" + resName + UNITY_BUNDLE_EXTENSION;
        return newPath;
    }

    /// <summary>
    /// The request must already be in the requests table under resName, because the indexer below
    /// would throw otherwise. DownloadsHandler starts this coroutine after marking the request
    /// Loading.
    /// </summary>
    IEnumerator LoadResource(string resName, DownloadData data)
    {
		loadingsCount++;
		var downloads = data.GetDownloads();
        var storage = data.GetStorage();
		var requests = data.GetRequests();
		var currentRequest = requests[resName];
		var defaultPrefab = data.defaultPrefab;
		bool isError = false;

		// A name already in storage only causes a one-frame wait; the download still runs
		// afterwards.
		if (storage.ContainsKey(resName)) 
		{
			yield return null;
		}
			
		string fullPath = string.Empty;
		WWW download;
		bool retryLoad;

		do
		{
			isError = false;
			if (currentRequest.LoadLocally) 
			{
				Debug.Log("Try To Get locally");
				fullPath = "file://" + GetLocalPathToResource (resName, currentRequest.Type);
				download = new WWW (fullPath);
				downloads.Add(resName, download);
				yield return download;
			}
			else 
			{	
				fullPath = GetPathToResource (resName, currentRequest.Type);
				download = new WWW(fullPath);

				// When a local attempt fails, the retry reaches this line with the local WWW still
				// registered under the name, so that entry is removed before the server download
				// is added.
				if (downloads.ContainsKey(resName)) 
				{
					downloads.Remove(resName);
				}
				downloads.Add(resName, download);
				if (DEBUG) 
				{
					Debug.Log("Start Download " + resName);
				}

				yield return download;
			}

			// A load fails on a null WWW or on error text. Bundles and streamed scenes also fail
			// without an assetBundle, and a bundle fails without a mainAsset. A File load only
			// needs the error text to be empty.
			if (download == null) 
			{
				isError = true;
				error = "Error | Res_Global Loader | - Null Download ";
			}
			else 
			{
				if (download.error != null) 
				{
					isError = true;
					error = "Error | Res_Global Loader | " + download.error;
				}
				else 
				{
					if (currentRequest.GetContentType != DownloadContentType.File)
					{
						if (download.assetBundle == null) 
						{
							isError = true;
							error = "Error | Res_Global Loader | - Null Reference - download.assetBundle";
						}
						else 
						{
							if (currentRequest.GetContentType != DownloadContentType.StreamedScene) 
							{
								if (download.assetBundle.mainAsset == null) 
								{
									isError = true;
									error = "Error | Res_Global Loader | - Null Reference - download.assetBundle.mainAsset";
								}
							}
						}
					}
				}
			}

			// A failed local load is retried once from the server.
			retryLoad = isError && currentRequest.LoadLocally;
			// Clearing the flag ends the loop: the server attempt always sees LoadLocally as
			// false, so its retryLoad is false.
			currentRequest.SetLoadLocally = false;
		}
		while (retryLoad);


		if (isError) 
		{
			// SetError marks this request and its waiters as Error before SendUpdate, so callbacks
			// see Error together with whatever resource comes with it.
			SetException(error, true);
			currentRequest.SetError(error);
            error = "Error | Res_Global Loader | while downloading Asset Bundle -> ";
			SetException(error, true);
				
			// On failure an AssetBundle request receives the type's default prefab, others null; the
			// status stays Error.
			if (currentRequest.GetContentType == DownloadContentType.AssetBundle && defaultPrefab != null) 
			{
                storage[resName] = defaultPrefab; 
                currentRequest.SendUpdate(GetResource(resName, data.GetStorage()));
            }
			else 
			{
				currentRequest.SendUpdate(null);
			}
        }
        else 
		{
			// Status is set to Completed before SendUpdate so callbacks see the final state.
			// Non-bundle loads store null so that the name still counts as loaded.
			if (currentRequest.GetContentType == DownloadContentType.AssetBundle) 
			{
				var newResource = download.assetBundle.mainAsset;
				storage[resName] = newResource;
				currentRequest.SetStatus = DownloadStatus.Completed;
				currentRequest.SendUpdate(GetResource(resName, data.GetStorage()));
			}
			else 
			{
				storage[resName] = null;
				currentRequest.SetStatus = DownloadStatus.Completed;
				currentRequest.SendUpdate(null);
			}

			Debug.Log("Completed Download " + resName);
			
		}
		loadingsCount--;
	}


	/// <summary>
	/// Queued requests wait here until the next frame of this polling loop.
	/// </summary>
	void OnEnable() 
	{
		StartCoroutine (DownloadResourcesRoutine ());
	}

	/// <summary>
	/// Scanning stops at the first type that starts a load in a given frame, and the remaining
	/// types are scanned on later frames while the count stays above zero. A full pass that finds
	/// nothing resets the count so scanning pauses until a new request arrives.
	/// </summary>
	IEnumerator DownloadResourcesRoutine()
    {
		bool isFound = false;

		while(true) {
			isFound = false;
			if (0 < newRequestsCount) 
			{
				foreach(DownloadData data in downloadData.Values) 
				{
					if (!isFound) 
					{
						isFound = DownloadsHandler(data);
					}
				}
				if (!isFound) 
				{
					newRequestsCount = 0;
				}
			}
			yield return null;
		}
    }




	void SetProgress(bool sendingProgress)
	{
		if (0 < loadingsCount) 
		{
			foreach(DownloadData data in downloadData.Values) 
			{
				foreach (DownloadRequest item in data.downloadRequests.Values) 
				{
					item.SetProgress = data.downloadWWW[item.Name].progress;

					if (sendProgress) 
					{
						item.SendUpdate(null);
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Every Requested entry of one type is marked Loading before its coroutine starts, so later
	/// scans skip it. Only the values change during the loop, not the dictionary's keys.
	/// </summary>
	bool DownloadsHandler(DownloadData data)
	{
		Debug.Log("Handled Request");
			var requests = data.downloadRequests;
			bool isFound = false;

			lock (requests)
			{
				foreach(string key in requests.Keys) 
				{
					if (requests[key].Status == DownloadStatus.Requested) 
					{
						isFound = true;
						requests[key].SetStatus = DownloadStatus.Loading;
						StartCoroutine(LoadResource(requests[key].Name, data));
						// Lowered once for each load started, but never below zero.
						if (0 < newRequestsCount) 
						{
							newRequestsCount--;
						}
					}
				}
			}
			return isFound;
	}

    /// <summary>
    /// Tables for one type, each keyed by resource name: loaded objects, requests and WWW
    /// downloads. The Get methods return these live dictionaries themselves.
    /// </summary>
    public class DownloadData 
	{
		public Dictionary<string, UnityEngine.Object> downloadPrefabs;
		public Dictionary<string, DownloadRequest> downloadRequests;
		public Dictionary<string, WWW> downloadWWW;

		/// <summary>
		/// Handed to AssetBundle requests of this type when their load fails.
		/// </summary>
		public GameObject defaultPrefab;

		public DownloadData() 
		{
			downloadPrefabs = new Dictionary<string, UnityEngine.Object>();
			downloadRequests = new Dictionary<string, DownloadRequest>();
			downloadWWW = new Dictionary<string, WWW>();
		}
		public Dictionary<string, WWW> GetDownloads() 
		{
			return downloadWWW;
		}
		public Dictionary<string, DownloadRequest> GetRequests() 
		{
			return downloadRequests;
		}
		public Dictionary<string, UnityEngine.Object> GetStorage() 
		{
			return downloadPrefabs;
		}
    }

	/// <summary>
	/// One inspector entry: a type, its prefabs and an optional default prefab. Several entries may
	/// share a type.
	/// </summary>
	[System.Serializable]
	public class DataContainer 
	{
		public DownloadType type = DownloadType.None;
		public GameObject[] container;
		public GameObject defaultPrefab;
		int count;
	}
}
