/*
 * Keeps the player's persistent progress in one serializable record and stores it as a
 * DES-encrypted BinaryFormatter stream in a file under the user's application-data folder.
 * SaveData wraps a single static SaveFile: it starts as a freshly initialized record, Load
 * replaces it once with the file's contents, and setters mark it dirty so that Save writes only
 * when something has changed. Dirty state is gathered from the record's own flag, both flag
 * dictionaries and every deck slot. DoneSave clears all of them after a completed write.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using UnityEngine;

[Serializable]
public class SaveFile
{
    static readonly string filename = "/THSaveData.dat";
    static readonly string keycode64 = "KEY-HERE"; // キー暗号カード
    static readonly string ivcode64 = "IV-HERE!"; // IV暗号キー

    static readonly int currentVersion = 2;

    public int version;
    public string playerName;

    public int winCount;
    public int loseCount;
    public int drawCount;

    BitArray charUnlock;

    DictionaryBit32<short> eventFlags = new DictionaryBit32<short>();

    public DictionaryBit32<short> chapterFlags = new DictionaryBit32<short>();


    public DeckSaveData[] partyData = new DeckSaveData[4];
    [OptionalField(VersionAdded = 2)]
    public DeckSaveData[] partyData2 = new DeckSaveData[10];

    [OptionalField(VersionAdded = 3)]
    public float volumeBGM;
    [OptionalField(VersionAdded = 3)]
    public float volumeSE;

    [NonSerialized]
    bool isDirty;

    public string PlayerName { get { return playerName; } set { playerName = value; isDirty = true; } }
    public float VolumeBGM { get { return volumeBGM; } set { volumeBGM = value; isDirty = true; } }
    public float VolumeSE { get { return volumeSE; } set { volumeSE = value; isDirty = true; } }

    /// <summary>
    /// Checks the flag dictionaries and all ten deck slots on each read. A dirty deck is latched
    /// into isDirty, so the record stays dirty until DoneSave even if the deck's own flag is later
    /// reset.
    /// </summary>
    public bool IsDirty {
        get
        {
            if (isDirty | eventFlags.IsDirty | chapterFlags.IsDirty)
                return true;

            // デッキデータ
            for (int i = 0; i < partyData2.Length; ++i)
            {
                if (partyData2[i].IsDirty)
                {
                    isDirty = true;
                    break;
                }
            }

            return isDirty;
        }
    }

    /// <summary>
    /// Called only after the encrypted stream has been closed, so a write that throws leaves every
    /// dirty flag set for the next attempt.
    /// </summary>
    void DoneSave()
    {
        isDirty = false;
        eventFlags.IsDirty = false;
        chapterFlags.IsDirty = false;

        // デッキデータ
        for (int i = 0; i < partyData2.Length; ++i)
            partyData2[i].DoneSave();
    }

    /// <summary>
    /// Runs before the formatter fills the fields. A file written without partyData2 or the volume
    /// fields therefore keeps ten new decks and 0.5 volumes, while a file that contains them
    /// overwrites these defaults.
    /// </summary>
    [OnDeserializing]
    void OnDeserializing(StreamingContext context)
    {
        partyData2 = new DeckSaveData[10];
        for (int i = 0; i < partyData2.Length; ++i)
            partyData2[i] = new DeckSaveData();

        volumeBGM = 0.5f;
        volumeSE = 0.5f;
    }

    public SaveFile() { }
    public SaveFile(bool init)
    {
        if (init)
            Init();
    }

    /// <summary>
    /// Sets up a brand-new save. It reserves event-flag keys for scenario 0, chapters 0 to 7, which
    /// are the chapters EventData's trigger table defines, and unlocks chapter 0 of scenario 0.
    /// </summary>
    public void Init()
    {
        version = currentVersion;
        playerName = string.Empty;
        
        // アンロック情報
        charUnlock = new BitArray(256);
        charUnlock.Set(0, true);
        charUnlock.Set(2, true);

        // シナリオイベントフラグ
        for (int s = 0; s < 8; ++s)
            eventFlags.Reserve(EventFlagKey(0, s));

        // シナリオアンロック状態
        chapterFlags[0, 0] = true;

        // デッキデータ
        for (int i = 0; i < partyData2.Length; ++i)
            partyData2[i] = new DeckSaveData();

        volumeBGM = 0.5f;
        volumeSE = 0.5f;
    }

    static string GetFilename()
    {
        var appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        // Backslashes become forward slashes so the folder path joins consistently with the fixed
        // subfolder and the filename, which begins with a slash.
        return appdata.Replace("\\", "/") + "/JALDADOR" + filename;
    }

    public void Save()
    {
        string path = GetFilename();

        string dir = System.IO.Path.GetDirectoryName(path);
        if (!System.IO.Directory.Exists(dir))
            System.IO.Directory.CreateDirectory(dir);

        // The using blocks dispose the CryptoStream before the file, which writes the final padded
        // block. FileMode.Create truncates any previous save first.
        var provider = new DESCryptoServiceProvider();
        using (var fs = File.Open(path, FileMode.Create))
        using (var cs = new CryptoStream(fs, provider.CreateEncryptor(Encoding.ASCII.GetBytes(keycode64), Encoding.ASCII.GetBytes(ivcode64)), CryptoStreamMode.Write))
        {
            var bf = new BinaryFormatter();
            bf.Serialize(cs, this);
        }

        DoneSave();
    }

    public static SaveFile Load()
    {
        SaveFile saveFile = null;
        string path = GetFilename();
        // A missing file yields a freshly initialized record rather than null.
        if (!File.Exists(path))
            return new SaveFile(true);

        // Decryption or deserialization failures are not caught here and propagate to the caller.
        var provider = new DESCryptoServiceProvider();
        using (var fs = File.Open(path, FileMode.Open))
        using (var cs = new CryptoStream(fs, provider.CreateDecryptor(Encoding.ASCII.GetBytes(keycode64), Encoding.ASCII.GetBytes(ivcode64)), CryptoStreamMode.Read))
        {
            var bf = new BinaryFormatter();
            saveFile = bf.Deserialize(cs) as SaveFile;
        }

        if (saveFile != null)
        {
            // Any version mismatch marks the record dirty and stamps the current version on it, so
            // the next SaveData.Save rewrites the file.
            if (saveFile.version != currentVersion)
            {
                Debug.LogWarning("Old Version:" + saveFile.version);
                saveFile.isDirty = true;
                saveFile.version = currentVersion;
            }
        }
        else
            saveFile = new SaveFile(true);

        return saveFile;
    }

    /// <summary>キャラクターがアンロックされているかをチェックする。</summary>
    public bool IsCharUnlocked(int index) { return (0 <= index && index < charUnlock.Count ? charUnlock.Get(index) : false); }

    /// <summary>キャラクターをアンロックする。</summary>
    public void UnlockChar(int index)
    {
        // Indices at or beyond the 256 bits are logged and ignored instead of growing the array.
        if (index >= charUnlock.Count)
        {
            Debug.LogError("CharUnlock flags is run out.");
            return;
        }

        // An index that is already unlocked leaves isDirty untouched, so repeated unlocks cause no
        // extra write.
        if (IsCharUnlocked(index))
            return;

        charUnlock.Set(index, true);
        isDirty = true;
    }

    /// <summary>シナリオクリア状態のキーを返す。</summary>
    private short EventFlagKey(int scenario, int chapter) { return (short)(scenario * 100 + chapter); }
    
    /// <summary>シナリオクリア状態をチェックする。</summary>
    public bool IsEventFlagOpen(int scenario, int chapter, int index)
    {
        // Flags are stored under the key scenario * 100 + chapter, so scenario 2, chapter 5 maps
        // to key 205. A chapter of 100 or more would collide with the next scenario, which
        // SaveData's range check keeps out.
        return eventFlags[EventFlagKey(scenario, chapter), index];
    }

    /// <summary>シナリオをクリア状態にセット。</summary>
    public void OpenEventFlag(int scenario, int chapter, int index)
    {
        eventFlags[EventFlagKey(scenario, chapter), index] = true;
    }
}

/// <summary>
/// Static front for the single live SaveFile. Every accessor forwards to it, adding range checks
/// where the file itself has none.
/// </summary>
public class SaveData
{
    private static SaveFile saveFile;

    /// <summary>
    /// A usable record exists before Load, so calls made earlier work on defaults that Load then
    /// replaces.
    /// </summary>
    static SaveData() { saveFile = new SaveFile(true); }

    // アンロック

    public static bool IsCharUnlocked(int index) { return (index < CharDataList.Length && saveFile.IsCharUnlocked(index)); }
    public static void UnlockChar(int index) { if (index < CharDataList.Length) saveFile.UnlockChar(index); }

    public static bool IsCharUnlocked(CharType ch, int ex) { return IsCharUnlocked(CharDataList.IndexOf(ch, ex)); }
    public static void UnlockChar(CharType ch, int ex) { UnlockChar(CharDataList.IndexOf(ch, ex)); }

    public static bool IsScenarioUnlocked(int scenario, int chapter) { return saveFile.chapterFlags[(short)scenario, chapter]; }
    public static void UnlockScenario(int scenario, int chapter) { saveFile.chapterFlags[(short)scenario, chapter] = true; }

    // 実績ロック解除
    private static bool IsAchivementSafeRange(int scenario, int chapter, int index)
    {
        // Keeps scenario and chapter below 99, so scenario * 100 + chapter stays unique and fits
        // in a short, and keeps index below 32. The largest accepted key is 98 * 100 + 98 = 9898.
        return 0 <= scenario && scenario < 99 && 0 <= chapter && chapter < 99 && 0 <= index && index < 32;
    }
    public static void OpenAchivement(int scenario, int chapter, int index)
    {
        if (IsAchivementSafeRange(scenario, chapter, index))
           saveFile.OpenEventFlag(scenario, chapter, index);
    }
    public static bool IsAchivementOpened(int scenario, int chapter, int index)
    {
        if (IsAchivementSafeRange(scenario, chapter, index))
            return saveFile.IsEventFlagOpen(scenario, chapter, index);

        return false;
    }

    // プレイヤー・ネーム

    public static string GetPlayerName() { return saveFile.PlayerName; }
    public static void SetPlayerName(string name) { saveFile.PlayerName = name; }

    // ボリューム

    public static float GetVolumeBGM() { return saveFile.VolumeBGM; }
    public static void SetVolumeBGM(float vol) { saveFile.VolumeBGM = vol; }

    public static float GetVolumeSE() { return saveFile.VolumeSE; }
    public static void SetVolumeSE(float vol) { saveFile.VolumeSE = vol; }

    public static void Save()
    {
        if (saveFile.IsDirty)
            saveFile.Save();
    }
    
    static bool isLoaded;
    public static void Load()
    {
        // Only the first call reads the disk. Later calls return at once, so changes made after
        // loading are not replaced by the file's older contents.
        if (isLoaded)
            return;

        var fileData = SaveFile.Load();
        if (fileData != null)
            saveFile = fileData;

        isLoaded = true;
    }

    /// <summary>
    /// There is no range check here, so an index outside partyData2 throws.
    /// </summary>
    public static DeckSaveData DeckData(int index) { return saveFile.partyData2[index]; }

    /// <summary>
    /// 空いているスロットを取得
    /// </summary>
    public static int GetEmptySlot()
    {
        // Returns the first empty slot in index order, or -1 when every slot is taken, which is
        // the value IsSlotFull tests.
        for (int i=0; i<saveFile.partyData2.Length; ++i)
            if (saveFile.partyData2[i].IsEmpty)
                return i;

        return -1;
    }

    public static bool IsSlotFull()
    {
        return GetEmptySlot() < 0;
    }

    public static bool IsEmptySlot(int index)
    {
        // An out-of-range index counts as empty rather than throwing.
        return (0 <= index && index < saveFile.partyData2.Length ? saveFile.partyData2[index].IsEmpty : true);
    }

    public static void CleanSlot(int index)
    {
        if (0 <= index && index < saveFile.partyData2.Length)
            saveFile.partyData2[index].Clean();
    }

    public static void Test()
    {
        // Index 31 is the highest index IsAchivementSafeRange accepts, so the logs show whether
        // the top flag survives a real Save and Load and whether indices 0 and 30 are unaffected.
        // sf.Save writes to the same path as the live save.
        int flag = 31;

        var sf = new SaveFile();
        sf.Init();
        sf.OpenEventFlag(0, 1, flag);

        Debug.Log("flag:/" + sf.IsEventFlagOpen(0, 1, 0) + "," + sf.IsEventFlagOpen(0, 1, flag-1) + "," + sf.IsEventFlagOpen(0, 1, flag));

        sf.Save();

        var sfl = SaveFile.Load();

        Debug.Log("flag:/" + sfl.IsEventFlagOpen(0, 1, 0) + "," + sfl.IsEventFlagOpen(0, 1, flag-1) + "," + sfl.IsEventFlagOpen(0, 1, flag));
    }
}
