using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;


public class B1AssetBundleManager
{
    public static bool LoadResourcesFromLocal = true;
    /// <summary>
    /// Static, so every instance of the manager shares this one cache.
    /// </summary>
    static Dictionary<String, AssetBundleRef> dictAssetBundleRefs = new Dictionary<string, AssetBundleRef>();

    private static B1AssetBundleManager gAssetBundleManager = null;
    public static B1AssetBundleManager Instance
    {
        get
        {
            if (gAssetBundleManager == null)
            {
                gAssetBundleManager = new B1AssetBundleManager();
            }
            return gAssetBundleManager;
        }
    }

    /// <summary>
    /// The lookup key is the bare url, matching the path under which downloadAssetBundle stores entries.
    /// </summary>
    public AssetBundle getAssetBundle(string url, int version)
    {
        String keyName = url;

        AssetBundleRef assetBundleRef = null;
        if (dictAssetBundleRefs.TryGetValue(keyName, out assetBundleRef))
        {
            return assetBundleRef.assetBundle;
        }
        else
        {
            return null;
        }
    }

    private class AssetBundleRef
    {
        public AssetBundle assetBundle;
        public string url;

        public AssetBundleRef(string _url)
        {
            url = _url;
        }
    }

    public IEnumerator downloadAssetBundle(string loadUrl, B1GameClient.CallbackGameResultCode callback = null)
    {
        // A key that is already present reports Success without reloading, even when Unload
        // without removal has left its bundle null.
        if (dictAssetBundleRefs.ContainsKey(loadUrl))
        {
            if (callback != null)
                callback(B1GameResultCode.Success);
            yield break;
        }

        string url = "file:///" + loadUrl;

        using (WWW www = new WWW(url))
        {
            yield return www;

            if (www.error != null)
            {
                B1DebugHelper.LogError("downloadAssetBundle Error : " + loadUrl);
                if (callback != null)
                    callback(B1GameResultCode.AssetBundleError);

                // The callback fires before the throw, and the throw ends the coroutine with an
                // exception.
                throw new Exception("WWW download:" + www.error);
            }
            else if (www.isDone)
            {
                B1DebugHelper.Log("downloadAssetBundle Complete : " + loadUrl);

                AssetBundleRef assetBundleRef = new AssetBundleRef(loadUrl);
                assetBundleRef.assetBundle = www.assetBundle;

                dictAssetBundleRefs.Add(loadUrl, assetBundleRef);

                if (callback != null)
                    callback(B1GameResultCode.Success);
            }
            else
            {
                B1DebugHelper.LogError("downloadAssetBundle unknown : " + loadUrl);
                // When there is neither an error nor a finished download, no callback is raised
                // and the coroutine ends after one more frame.
                yield return null;
            }
        }
    }

    public IEnumerator downloadAssetBundleAndSaveLocalPath(string url, string localPath, B1GameClient.CallbackGameResultCode callback = null)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;

            if (www.error != null)
            {
                B1DebugHelper.LogError("downloadAssetBundleAndSaveLocalPath Error : " + url);
                if (callback != null)
                    callback(B1GameResultCode.AssetBundleError);

                throw new Exception("WWW download:" + www.error + "\n" + url);
            }
            else if (www.isDone)
            {
                B1DebugHelper.Log("downloadAssetBundleAndSaveLocalPath Complete : " + url);

                // Only the file name of localPath, without its extension, is used:
                // "x/y/map01.bundle" is saved at GetLocalPath("map01").
                String LocalPath = AssetBundleURL.Instance.GetLocalPath(Path.GetFileNameWithoutExtension(localPath));
                // Creates any missing parent folders, because FileStream cannot open a file in a
                // directory that does not exist.
                Directory.CreateDirectory(Path.GetDirectoryName(LocalPath));

                B1DebugHelper.Log("Download file to: " + LocalPath);
                FileStream fs = new FileStream(LocalPath, FileMode.Create);
                fs.SetLength(0);
                fs.Write(www.bytes, 0, www.bytes.Length);
                fs.Flush();
                fs.Close();

                if (callback != null)
                    callback(B1GameResultCode.Success);
            }
            else
            {
                B1DebugHelper.LogError("downloadAssetBundleAndSaveLocalPath unknown : " + url);
                yield return null;
            }
        }
    }

    public void Unload(string url, bool allObjects, bool isRemove)
    {
        AssetBundleRef assetBundleRef;
        if (dictAssetBundleRefs.TryGetValue(url, out assetBundleRef))
        {
            // Without removal the entry stays with a null bundle, so getAssetBundle then returns
            // null for it.
            assetBundleRef.assetBundle.Unload(allObjects);
            assetBundleRef.assetBundle = null;

            if (isRemove)
                dictAssetBundleRefs.Remove(url);
        }
    }

    public UnityEngine.Object GetObject(B1Enums.RESOURCEPATH resPath, String objName, Type type)
    {
        if (LoadResourcesFromLocal == true)
        {
            // Data-container and UI paths are checked before the type and load objName with no
            // prefix. Other paths choose a folder by exact type: a Texture named "floor" loads
            // "Textures/floor". A subtype such as Texture2D matches no branch and returns null.
            if (resPath == B1Enums.RESOURCEPATH.PATH_DATACONTAINER)
            {
                return Resources.Load(objName, type);
            }
            else if (resPath == B1Enums.RESOURCEPATH.PATH_UI)
            {
                return Resources.Load(objName, type);
            }
            else if (type == typeof(Texture))
            {
                return Resources.Load(B1StringHelper.StrBuilder.Append("Textures/").Append(objName).ToString(), type);
            }
            else if (type == typeof(Material))
            {
                return Resources.Load(B1StringHelper.StrBuilder.Append("Materials/").Append(objName).ToString(), type);
            }
            else if (type == typeof(AudioClip))
            {
                return Resources.Load(B1StringHelper.StrBuilder.Append("Sounds/").Append(objName).ToString(), type);
            }
            else if (type == typeof(GameObject) || type == typeof(UnityEngine.Object))
            {
                return Resources.Load(B1StringHelper.StrBuilder.Append("Prefabs/").Append(objName).ToString(), type);
            }

            return null;
        }

        // With LoadResourcesFromLocal false nothing is loaded and the result is always null.
        return null;
    }

    // Prefab form: its callers take the result as a GameObject.
    public UnityEngine.Object GetObject(B1Enums.RESOURCEPATH resPath, String objName)
    {
        return GetObject(resPath, objName, typeof(GameObject));
    }
}
