/*
 * Tracks downloaded patch files in a local catalogue persisted through AHPlayerPrefs, decides
 * which remote files need downloading, and stores, names, verifies and hashes those files under
 * the persistent data path. StaticInit comes first and needs patchRoot set, since every prefs key
 * and file name includes it. An update then runs MakeDownloadRequiredList, DownloadFile,
 * SaveToLocal, SaveToLocalDone and MarkUpToDated per file, and FinishUpdate writes the catalogue
 * and overall version. Load, MarkLoaded and Unload track which entries have an asset set in
 * memory, while Get<T> reads only from Resources.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;
using System.Text;

public static class DownloadableAssets
{
    /// <summary>
    /// XORed into every byte of patch data by EncryptDecryptPatch.
    /// </summary>
    public const byte PatchKey = 135;
    public static string baseUrl = "https://cdn.example/patch/";    
    
    private const string PatchBucket = "0000";
    
    /// <summary>
    /// Part of every prefs key, local file name and download URL; StaticInit logs an error while it
    /// is empty.
    /// </summary>
    public static string patchRoot = string.Empty;

    /// <summary>
    /// One catalogue entry; assetSet is filled in memory by MarkLoaded and is never written to
    /// prefs.
    /// </summary>
    public class CatalogueItem
    {
        public string name;
        public int version;
        public DateTime date;
        public DownloadableAssetSet assetSet;
        public string checksum;
        public int fileSize;
    }

    #region Local data & property
    /// <summary>
    /// Set by catalogue changes and cleared once memory and prefs agree; SaveLocalCatalogue writes
    /// nothing while it is false.
    /// </summary>
    private static bool localCatalogueDirty = false;
    public static List<CatalogueItem> localCatalogue = new List<CatalogueItem>();
    
    private static string AppStoragePath { get { return Application.persistentDataPath; } }
    
    /// <summary>
    /// Prefix for every stored setting, built from platform, patchRoot and bucket, each followed by
    /// a dot, so different roots or platforms keep separate catalogues.
    /// </summary>
    private static string PatchConfigKey
    {
        get
        {
            return string.Format("{0}.{1}.{2}.", 
                BuiltInfo.PlatformName,
                patchRoot,
                PatchBucket
                );
        }
    }
    
    public static int Version
    {
        // Returns -1 when no update has been finished under the current prefix.
        get { return AHPlayerPrefs.GetInt(string.Format("{0}version", PatchConfigKey), -1); }
        set { AHPlayerPrefs.SetInt(string.Format("{0}version", PatchConfigKey), value); }
    }
    
    public static DateTime UpdatedDate
    {
        // Stored with DateTime.ToString and parsed back with DateTime.Parse, with a fixed default
        // when the key is absent.
        get { return DateTime.Parse(AHPlayerPrefs.GetString(string.Format("{0}date", PatchConfigKey), "2014-1-1")); }
        set { AHPlayerPrefs.SetString(string.Format("{0}date", PatchConfigKey), value.ToString()); }
    }

    /// <summary>
    /// Combined hash of all cached files, recomputed by ReCalculateLocalFilesHash and empty when
    /// any file is missing.
    /// </summary>
    private static string localFilesHash = string.Empty;
    public static string LocalFilesHash
    {
        get { return localFilesHash; }
    }
    #endregion
    
    #region Defult Useage
    public static T Get<T>(string name) where T : UnityEngine.Object
    {	
        string path = name;
        Type type = typeof(T);

        // Loads from the built-in Resources folder, not from downloaded asset sets; a missing
        // asset or wrong type gives null after a warning.
        T assetObj = Resources.Load(path, type) as T;

        if (assetObj == null)
        {
            Debug.LogWarning(string.Format("Cannot get an asset '{0}' ({1})", path, typeof(T)));
        }

        return assetObj;
    }
    #endregion

    #region General methods
    /// <summary>
    /// bytes에 서술되어있는 text에서 날짜 및 버전만 뽑아 냄.
    /// </summary>
    /// <param name="bytes">formal : [version, date]</param>
    /// <param name="date"></param>
    /// <returns></returns>
    public static int ParseVersion(byte[] bytes, out DateTime date)
    {
        // Expects UTF-8 text like "7,<date>" with surrounding whitespace trimmed; text without a
        // comma makes chunks[1] throw.
        string txt = BytesToString(bytes).Trim();

        string[] chunks = txt.Split(',');

        int version = int.Parse(chunks[0]);

        date = DateTime.Parse(chunks[1]);

        return version;
    }
    
    public static int ParseVersion(byte[] bytes)
    {
        // Reads only the leading number, so the date part may be absent here.
        string txt = BytesToString(bytes).Trim();
        
        string[] chunks = txt.Split(',');        

        int version = int.Parse(chunks[0]);

        return version;
    }
    
    /// <summary>
    /// Load a WWW instance for a locally cached file.
    /// </summary>
    /// <param name="name">File name</param>
    /// <param name="version">File version</param>
    /// <returns>A loaded WWW instance</returns>
    public static WWW Load(string name, int version)
    {
        name = name.ToLower();
        bool found = false;
        
        // An entry that already holds an asset set is refused, so the same file is not loaded
        // twice until Unload clears it.
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            if (localCatalogue[i].name == name)
            {
                found = true;
                
                if (localCatalogue[i].assetSet != null)
                {
                    Debug.LogWarning(string.Format("warning : {0} is already loaded!", name));
                    return null;
                }
            }
        }
        
        if (!found)
        {
            Debug.LogWarning(string.Format("warning : {0} is not found!", name));
            return null;
        }
        
        string url_base = "file:///";

        string filename = url_base + System.IO.Path.Combine(AppStoragePath, GetEncryptedLocalFilename(name));
        
        filename = filename.Replace("\\", "/");
        
        if(filename.StartsWith("file:////"))
        {
            filename = filename.Replace("file:////", "file:///");
        }
        
        return new WWW(filename);
    }
    
    public static void MarkLoaded(string name, UnityEngine.Object assetSet)
    {
        name = name.ToLower();
        
        int index = -1;
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            if (localCatalogue[i].name == name)
            {
                index = i;
                break;
            }
        }
        
        // Names absent from the catalogue are ignored, so the object is neither kept across scenes
        // nor recorded.
        if (index != -1)
        {
            UnityEngine.Object.DontDestroyOnLoad(assetSet); //모든 DownloadableAsset은  Destroy 되지 않는다.

            // An object that is not a DownloadableAssetSet is stored as null, which leaves the
            // entry loadable again.
            localCatalogue[index].assetSet = assetSet as DownloadableAssetSet;
        }
    }
    
    /// <summary>
    /// Unload collection in catalogue.
    /// </summary>
    public static void UnloadAll()
    {
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            Unload(localCatalogue[i].name);
        }
    }
    
    /// <summary>
    /// Unload a collection in catalogue by file(collection) name.
    /// </summary>
    /// <param name="name"></param>
    public static bool Unload(string name)
    {
        name = name.ToLower();
        
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            // Only the first entry with that name is unloaded, and true means an entry was found,
            // whether or not it held a set.
            if (localCatalogue[i].name == name)
            {
                UnityEngine.Object.DestroyImmediate(localCatalogue[i].assetSet); //재 로딩이 필요한 상황종료시 DestroyImmediate를 호출하여 새로 로딩
                
                localCatalogue[i].assetSet = null;
                
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// local catalogue를 로딩 하지 않은 게임 최초 실행시 이 함수가 호출 됨
    /// </summary>
    public static void LoadLocalCatalogue()
    {
        
        localCatalogue.Clear();
        
        // Items are stored 1-based, so a count of 3 reads the item.1, item.2 and item.3 keys.
        int count = AHPlayerPrefs.GetInt(string.Format("{0}catalogue.count", PatchConfigKey), 0);
        
        for (int i = 0; i < count; i++)
        {
            string name = AHPlayerPrefs.GetString(string.Format("{0}item.{1}.name", PatchConfigKey, i + 1), string.Empty);
            
            // Entries whose name key is missing or empty are skipped, so the list can end up
            // shorter than count.
            if (name.Length > 0)
            {
                int version = AHPlayerPrefs.GetInt(string.Format("{0}item.{1}.version", PatchConfigKey, i + 1), -1);
                
                string date = AHPlayerPrefs.GetString(string.Format("{0}item.{1}.date", PatchConfigKey, i + 1), "2014-1-1");
                
                string checksum = AHPlayerPrefs.GetString(string.Format("{0}item.{1}.checksum", PatchConfigKey, i + 1), string.Empty);
                
                int fileSize = AHPlayerPrefs.GetInt(string.Format("{0}item.{1}.fileSize", PatchConfigKey, i + 1), 0);
                
                CatalogueItem item = new CatalogueItem();
                item.name = name;
                item.version = version;
                item.date = DateTime.Parse(date);
                item.checksum = checksum;
                item.fileSize = fileSize;
                
                localCatalogue.Add(item);
            }
        }
        
        // Memory now matches prefs, so a following SaveLocalCatalogue writes nothing until
        // something changes.
        localCatalogueDirty = false;
        
    }

    /// <summary>
    /// 게임 실행 중간이나, Update가 끝난 후, 게임 종료시
    /// PlayerPrefs에 카탈로그 정보를 저장.
    /// 카탈로그가 dirty flag가 true일 경우만 저장함
    /// </summary>
    public static void SaveLocalCatalogue()
    {
        if (localCatalogueDirty == true)
        {
            int count = localCatalogue.Count;
            
            // Item keys beyond the new count stay in prefs but are never read, because
            // LoadLocalCatalogue stops at the stored count.
            AHPlayerPrefs.SetInt(string.Format("{0}catalogue.count", PatchConfigKey), count);
            
            for (int i = 0; i < count; i++)
            {
                CatalogueItem item = localCatalogue[i];
                AHPlayerPrefs.SetString(string.Format("{0}item.{1}.name", PatchConfigKey, i + 1), item.name);
                AHPlayerPrefs.SetInt(string.Format("{0}item.{1}.version", PatchConfigKey, i + 1), item.version);
                AHPlayerPrefs.SetString(string.Format("{0}item.{1}.date", PatchConfigKey, i + 1), item.date.ToString());
                AHPlayerPrefs.SetString(string.Format("{0}item.{1}.checksum", PatchConfigKey, i + 1), item.checksum);
                AHPlayerPrefs.SetInt(string.Format("{0}item.{1}.fileSize", PatchConfigKey, i + 1), item.fileSize);
            }
            
            localCatalogueDirty = false;
        }
    }
    
    /// <summary>
    /// 디버그용 함수
    /// </summary>
    public static void DumpLocalCatalogue()
    {
        string buffer = string.Empty;
        
        buffer += "LocalCatalogue:\n";
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            CatalogueItem item = localCatalogue[i];
            buffer += string.Format("+ Name={0}, Version={1}, Date={2}, Asset={3}, Checksum={4}, FileSize={5}\n",
                item.name, item.version, item.date, item.assetSet, item.checksum, item.fileSize);
        }
        Debug.Log(buffer);
    }
    
    /// <summary>
    /// Clear local catalogue and list of updated assets.
    /// </summary>
    public static void ClearLocalCatalogue()
    {
        // Marking dirty first forces the save to write a count of 0.
        localCatalogueDirty = true;
        localCatalogue.Clear();
        SaveLocalCatalogue();
    }
    
    /// <summary>
    /// 다운로드 해야하는 목록을 반환함.
    /// </summary>
    /// <param name="remoteCatalogueStr">원격 카탈로그 문자열</param>
    /// <returns></returns>
    public static List<CatalogueItem> MakeDownloadRequiredList(string remoteCatalogueStr)
    {
        List<CatalogueItem> rCatalogue = MakeCatalogueFromString(remoteCatalogueStr);
        
        List<CatalogueItem> downlist = new List<CatalogueItem>();
        
        for (int i = 0; i < rCatalogue.Count; i++)
        {
            CatalogueItem remoteItem = rCatalogue[i];

            bool needUpdate = true;
            
            for (int j = 0; j < localCatalogue.Count; j++)
            {
                CatalogueItem localItem = localCatalogue[j];
                
                // Remote names are lower-cased for the match because local names are stored
                // lower-case; only the first local match is considered.
                if (remoteItem.name.ToLower() == localItem.name)
                {
                    // A version change alone does not force a download: local version 3 and remote
                    // version 4 with equal checksums skip the file, and equal versions skip it
                    // whatever the checksum.
                    if (remoteItem.version != localItem.version)
                    {
                        if (remoteItem.checksum == localItem.checksum)
                        {
                            needUpdate = false;
                        }
                        else
                        {
                            needUpdate = true;
                        }
                    }
                    else
                    {
                        needUpdate = false;
                    }

                    break;
                }
            }
            
            //다운로드 대상임이 명확해짐 -> 다운로드 목록에 추가
            if (needUpdate)
            {
                // Remote files missing from the local catalogue always land here; the copy leaves
                // assetSet null and keeps the remote name's case.
                CatalogueItem li = new CatalogueItem();
                li.name = remoteItem.name;
                li.version = remoteItem.version;
                li.date = remoteItem.date;
                li.checksum = remoteItem.checksum;
                li.fileSize = remoteItem.fileSize;
                downlist.Add(li);
            }
        }
        
        return downlist;
    }
    
    /// <summary>
    /// Open a file stream to save a downloaded patch file to local disk.
    /// </summary>
    /// <param name="name">Name of destination file</param>
    /// <returns>A file stream to write</returns>
    public static FileStream SaveToLocal(string name)
    {
        // FileMode.Create truncates an existing cached file; the caller owns the stream and should
        // close it before SaveToLocalDone hashes the file.
        string filename = Path.Combine(AppStoragePath, GetEncryptedLocalFilename(name));

        return new FileStream(filename, FileMode.Create);
    }

    /// <summary>
    /// 파일이 로컬 캐싱하고나서 등록하는 함수
    /// </summary>
    /// <param name="name"></param>
    /// <param name="version"></param>
    /// <param name="date"></param>
    /// <param name="fileSize"></param>
    /// <param name="checksum"></param>
    public static void MarkUpToDated(string name, int version, DateTime date, int fileSize, string checksum)
    {
        name = name.ToLower();
        
        int index = -1;
        
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            if (localCatalogue[i].name == name)
            {
                index = i;
                break;
            }
        }
        
        // A new name is appended; an existing entry keeps its assetSet and takes the new version,
        // date, checksum and size.
        if (index == -1)
        {
            CatalogueItem item = new CatalogueItem();
            item.name = name;
            item.version = version;
            item.date = date;
            item.assetSet = null;
            item.checksum = checksum;
            item.fileSize = fileSize;

            localCatalogue.Add(item);
        }
        else
        {
            localCatalogue[index].version = version;
            localCatalogue[index].date = date;
            localCatalogue[index].checksum = checksum;
            localCatalogue[index].fileSize = fileSize;
        }
        
        // Changes stay in memory until SaveLocalCatalogue or FinishUpdate writes them.
        localCatalogueDirty = true;
    }
    
    public static void FinishUpdate(int newVersion, DateTime newUpdatedDate)
    {
        // The catalogue is saved before the overall version and date, and the combined hash is
        // then recomputed from the files now listed.
        SaveLocalCatalogue();
        Version = newVersion;
        UpdatedDate = newUpdatedDate;
        ReCalculateLocalFilesHash();
    }

    /// <summary>
    /// 받아온 데이터를 실제 list 클래스로 전환하는 함수
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static List<CatalogueItem> MakeCatalogueFromString(string str)
    {
        List<CatalogueItem> catalogue = new List<CatalogueItem>();

        TextReader reader = new StringReader(str);
        
        string line = string.Empty;

        // Each non-blank line holds hex-encoded name, version, date, checksum and size; lines with
        // fewer than five fields are skipped and extra fields are ignored.
        while((line = reader.ReadLine()) != null)
        {
            line = line.Trim();
            
            if(0 < line.Length)
            {
                string[] chunks = line.Split(',');

                if(5 <= chunks.Length)
                {
                    string resource = chunks[0];
                    // int.Parse and DateTime.Parse throw on malformed fields, aborting the whole
                    // parse.
                    int version = int.Parse(chunks[1]);

                    string date = chunks[2];
                    string checksum = chunks[3];
                    int fileSize = int.Parse(chunks[4]);
                    
                    CatalogueItem item = new CatalogueItem();
                    item.name = DecryptString(resource);
                    item.version = version;
                    item.date = DateTime.Parse(date);
                    item.checksum = checksum;
                    item.fileSize = fileSize;

                    catalogue.Add(item);
                }
            }
        }

        return catalogue;
    }
    
    public static bool VerifyLocalFiles(out string error)
    {
        error = string.Empty;
        
        // Stops at the first problem, reporting a missing file before a checksum mismatch; an
        // entry with an empty stored checksum only needs its file to exist.
        for (int i = 0; i < localCatalogue.Count; i++)
        {            
            //localcatalogue에 있는 파일이름에 대한 md5값을 구하는 함수 .
            string checksum = GetLocalFileMD5(localCatalogue[i].name);
            
            //파일이 로컬 캐싱후한 리소스에 없을 경우 에러
            if (string.IsNullOrEmpty(checksum))
            {
                error = string.Format("{0} file is missing", localCatalogue[i].name);
                return false;
            }
            
            //카탈로그의 md5값과 비교하여 같지 않으면 리턴 부정
            if (!string.IsNullOrEmpty(localCatalogue[i].checksum) && checksum != localCatalogue[i].checksum)
            {
                error = string.Format("{0} file is corrupt", localCatalogue[i].name);
                return false;
            }
        }
        return true;
    }
    
    
    /// <summary>
    /// Joins each cached file's MD5 in catalogue order with underscores and hashes that string, so
    /// file hashes a and b give MD5("a_b"); an empty catalogue hashes the empty string.
    /// </summary>
    public static void ReCalculateLocalFilesHash()
    {
        StringBuilder tmp = new StringBuilder();
        
        for (int i = 0; i < localCatalogue.Count; i++)
        {
            string md5 = GetLocalFileMD5(localCatalogue[i].name);
            
            // One missing or unreadable file empties the combined hash instead of hashing a
            // partial list.
            if (string.IsNullOrEmpty(md5))
            {
                localFilesHash = string.Empty;
                return;
            }
            
            if (tmp.Length > 0) tmp.Append("_");
            
            tmp.Append(md5);
        }
        
        localFilesHash = AHMD5Tools.GetMD5(tmp.ToString());
    }
    
    public static string GetLocalFileMD5(string name)
    {
        string md5 = string.Empty;
        
        string filename = Path.Combine(AppStoragePath, GetEncryptedLocalFilename(name));
        
        // Any failure to open or read the file, such as a missing file, yields an empty string,
        // which callers treat as missing.
        try
        {
            FileStream fs = new FileStream(filename, FileMode.Open);
            md5 = AHMD5Tools.GetMD5(fs);
            fs.Close();
        }
        catch (System.Exception)
        {
        }
        
        return md5;
    }
    
    private static string GetLocalFilename(string name)
    {
        // Stored under the lower-case name the catalogue records.
        return BuiltInfo.PlatformName + "_" + patchRoot + "_" + name.ToLower();
    }

    /// <summary>
    /// The stored name is the hex form of platform, patchRoot and lower-cased name joined by
    /// underscores, so it holds only hex digits.
    /// </summary>
    private static string GetEncryptedLocalFilename(string name)
    {
        return EncryptString(GetLocalFilename(name));
    }
    
    public static bool SaveToLocalDone(string name, string checksum)
    {
        // Hashes the file just written; an empty expected checksum accepts any readable file.
        string localChecksum = GetLocalFileMD5(name);
        
        if (string.IsNullOrEmpty(localChecksum))
        {
            //patch failed (low memory?)
            return false;
        }

        
        if (!string.IsNullOrEmpty(checksum) && localChecksum != checksum)
        {
            //data corrupted
            return false;
        }
        
        return true;
    }
    #endregion


    #region helper methods
    //첫 실행시에 한번 호출해서,변수 초기화를 진행함
    public static void StaticInit()
    {
        // An empty patchRoot is only logged, and initialization continues with that prefix.
        if(patchRoot == string.Empty)
        {
            Debug.LogError("patchRoot is empty!!!!!!!!!");
        }

        // Loaded sets are destroyed before LoadLocalCatalogue clears the list, since clearing
        // alone would drop the references without destroying the sets.
        UnloadAll();
        LoadLocalCatalogue();
        // Computed after loading, so LocalFilesHash reflects the files the restored catalogue
        // lists.
        ReCalculateLocalFilesHash();
    }

    public static WWW DownloadFile(string name)
    {
        // The URL joins baseUrl, patchRoot, platform name and the hex-encoded file name;
        // Path.Combine may insert backslashes, which are then replaced.
        string patchPath = Path.Combine(baseUrl, patchRoot);
        
        patchPath = Path.Combine(patchPath, BuiltInfo.PlatformName);
        
        patchPath = Path.Combine(patchPath, EncryptString(name));
        
        patchPath = patchPath.Replace("\\", "/");

        return new WWW(patchPath);
    }

    public static bool HasError(WWW www, bool suppressMesssgae = true)
    {
        // A null request counts as an error, as does any non-empty error text.
        if(null == www || !string.IsNullOrEmpty(www.error))
        {
            return true;
        }
        
        return false;

    }
    
    public static string BytesToString(byte[] bytes)
    {
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public static string EncryptString(string str)
    {
        // Each UTF-8 byte becomes two lowercase hex digits, so "ab" becomes "6162".
        byte[] byteFileFullPath = System.Text.Encoding.UTF8.GetBytes(str);
        var strBuilder = new System.Text.StringBuilder();
        
        for (int i = 0; i < byteFileFullPath.Length; ++i)
        {
            strBuilder.Append(byteFileFullPath[i].ToString("x2"));
        }
        
        return strBuilder.ToString();
    }

    public static string DecryptString(string str)
    {
        // Reads two hex digits at a time and appends that value as one char, so "6162" gives "ab";
        // an odd-length input makes Substring throw.
        StringBuilder retStrBuilder = new StringBuilder();
        
        // ABCD를 A,B,C,D 로 순환하여 각각 문자를 붙여 줌 char로 붙여줘여함. string으로 붙여주면 int값이 그대로 string화됨
        for(int i = 0; i < str.Length; i+=2)
        {
            int oneChar = System.Convert.ToInt32(str.Substring(i, 2), 16); // 2자리 단위로 찾는 process
            retStrBuilder.Append((char)oneChar);
        }
        
        return retStrBuilder.ToString();
    }

    public static void EncryptDecryptPatch(byte[] bytes)
    {
        // Works in place, and applying it twice restores the original bytes, so the same call both
        // encodes and decodes patch data.
        for (int i = 0, num = bytes.Length; i < num; ++i)
        {
            bytes[i] ^= PatchKey;
        }
    }
    #endregion
}
