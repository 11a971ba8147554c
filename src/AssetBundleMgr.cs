using UnityEngine;

/// <summary>
/// Loads game assets by path; only the Resources folder ships (USE_ASSET_BUNDLE is false).
/// </summary>
public class AssetBundleMgr : SingletonMono<AssetBundleMgr>
{
	public Object Load(string path, System.Type type)
	{
		if (!AppDef.USE_ASSET_BUNDLE)
		{
			return Resources.Load(path, type);
		}

		// No asset bundle is built for this project.
		return null;
	}
}
