/*
 * Scene-persistent component that asks Res_Global for module resources under fixed lower-case
 * names, or for streamed scenes, and routes every result to ResourceCome.
 */
using UnityEngine;
using System.Collections.Generic;

public enum ModuleType { Quests, Goods, Gears, Buildings }

public class Res_Handler : MonoBehaviour
{
	private const string QUEST_MODULE_NAME = "quests";
	private const string GOODS_MODULE_NAME = "goods";
	private const string GEAR_MODULE_NAME = "gears";
	private const string BUILDING_MODULE_NAME = "buildings";
	private const string UNKNOWN_MODULE_NAME = "unknown";

	public static Res_Handler link;
	static Dictionary<string, int> ea;

	void Awake () 
	{
		// Each Awake overwrites link without checking for an existing instance.
		link = this;
		DontDestroyOnLoad(this);
	}

	void ResourceCome (DownloadRequest requestInfo) 
	{
		// Progress reports arrive with status Loading; any status other than Loading or Error is
		// matched against the four module names.
		if (requestInfo.Status == DownloadStatus.Loading) {
			string percent = (requestInfo.Progress * 100).ToString("f2");
		}
		else if (requestInfo.Status == DownloadStatus.Error)
		{
			Debug.Log("shit happens with download");
		}
		else {
			switch (requestInfo.Name) {
			case QUEST_MODULE_NAME:
				break;
			case GOODS_MODULE_NAME:
				break;

			case GEAR_MODULE_NAME:
				break;

			case BUILDING_MODULE_NAME:
				break;
			}
		}
	}


    public void ClearScene()
    {
    }

    public void LoadScene (string name, DownloadType type)
	{
		// Every type's loaded objects and bundles are released before the scene bundle is
		// requested, so names from the previous scene will be downloaded again.
		Res_Global.ClearAllPrefabs();

        Res_Global.RequestStreamedScene(name, 0, type, ResourceCome);
	}

	public void LoadResource(DownloadType type, ModuleType moduleType) 
	{
		// An unmapped module type gives "unknown", which is requested like any other name.
		var name = GetModuleName(moduleType);
		Res_Global.GetPrefab(ResourceCome, name, type);
	}

	private string GetModuleName(ModuleType moduleType) 
	{
		switch (moduleType) 
		{
		case ModuleType.Buildings:
			return BUILDING_MODULE_NAME;
		case ModuleType.Gears:
			return GEAR_MODULE_NAME;
		case ModuleType.Goods:
			return GOODS_MODULE_NAME;
		case ModuleType.Quests:
			return QUEST_MODULE_NAME;
		default:
			return UNKNOWN_MODULE_NAME;
		}
	}
}
