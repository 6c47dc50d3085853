/*
 * Keeps the player's progress in one lazily built instance. On creation it reads the
 * level-to-tileset table from lvlmapping.bin, the save file main.sav from the persistent data
 * path, and a name-to-path table from prefabs.bin, waiting until each streaming asset has loaded.
 * Callers then read and change level states and the string value map, and Save writes it all back
 * through a temporary file that the constructor can move into place if a save stopped midway. The
 * read order in the constructor and the write order in Save must match field for field.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class SaveStateManager
{
    private class kvp
    {
       public uint MaxCompleted = 0;
       public uint TotalCompleted = 0;
    }
    
    // Singleton!
    public static SaveStateManager Instance()
    {
        // The first call runs the constructor, so all file loading happens during that call.
        if(m_Instance==null)
        {
            m_Instance = new SaveStateManager();
        }
        return m_Instance;

    }
    
    public string LastLevelLoaded    { get {return m_LastLevelLoaded;} set{m_LastLevelLoaded = value; } }
    public string LastTileSetLoaded  { get {return m_LastTileSetLoaded;} set{m_LastTileSetLoaded = value; }}
    public uint NumClickablesAchievement  { get {return m_NumClickables;}}
    
    private SaveStateManager()
    {
        m_PDP = PlatformSpecific.File.GetPersistentDataPath()+"/";
        string doc = m_PDP+"SavesDir/main.sav";
        
        try 
        {
            // Save deletes main.sav before moving main.sav.tmp onto it, so a missing save beside a
            // leftover .tmp means that last step never ran; moving it restores the newer save.
            if(!PlatformSpecific.File.Exists(doc) && PlatformSpecific.File.Exists(doc+".tmp"))
                PlatformSpecific.File.Move(doc+".tmp",doc);
        }
        catch(System.Exception)
        {
        }
        
        // First load the tileset data
        WWW www = new WWW(System.IO.Path.Combine(Application.streamingAssetsPath, "lvlmapping.bin"));
        // Spins until the request finishes, since everything below needs its bytes.
        while(!www.isDone){}
        
        MemoryStream stream = new MemoryStream(www.bytes);
        BinaryReader reader = new BinaryReader(stream);
        // lvlmapping.bin starts with a UInt32 clickable count, then level-name and tileset-name
        // string pairs up to the end of the stream; a repeated level name keeps its last tileset.
        m_NumClickables = reader.ReadUInt32();
        while(stream.Position != stream.Length)
        {
            string levelName = reader.ReadString();
            m_LevelToTileset[levelName] = reader.ReadString();
        }
        
        // An exception anywhere in this read is logged and ends it, leaving fields not yet read at
        // their defaults; m_IsFull then also stays false because its line is skipped.
        try
        {
            if(PlatformSpecific.File.Exists(doc))
            {
                using(Stream f = PlatformSpecific.File.Open(doc))
                { 
                    reader = new BinaryReader(f);
                    
                    m_LastWorldCamPos.x = reader.ReadSingle();
                    m_LastWorldCamPos.y = reader.ReadSingle();
                    m_LastWorldCamPos.z = reader.ReadSingle();
                    m_LastWorldCamPos.w = reader.ReadSingle();
                    m_LastLevelLoaded = reader.ReadString();
                    m_LastTileSetLoaded = reader.ReadString();
                    
                    // Level states are an Int32 count followed by name and Int16 state pairs; a
                    // repeated name makes Add throw, which ends the read.
                    int n = reader.ReadInt32();
                    for(int i = 0;i < n;i++)
                    {
                        string name = reader.ReadString();
                        LevelState state = (LevelState)reader.ReadInt16();
                        m_LevelStates.Add(name,state);
                    
                    }
                    n = reader.ReadInt32();
                    for(int i = 0;i < n;i++)
                    {
                        string name = reader.ReadString();
                        string val = reader.ReadString();
                        m_ValMap.Add(name,val);
                    }
                    
                    // Read saved level data for now!
                    m_Step = reader.ReadInt32();
                    // Undo states are an Int32 count, then each as an Int64 byte length and that
                    // many bytes copied into a fresh MemoryStream, whose position is left at its
                    // end.
                    int s = reader.ReadInt32();
                    for(int i=0;i < s;i++)
                    {
                        long count = reader.ReadInt64();
                        MemoryStream mS = new MemoryStream();
                        BinaryWriter mW = new BinaryWriter(mS);
                            
                        mW.Write(reader.ReadBytes((int)count));
                        m_SavedStates.Add(mS);
                    }
                }
            }
            
            // Full status is only the presence of the "IF" key, whatever its value.
            m_IsFull = m_ValMap.ContainsKey("IF");
        }
        catch(System.Exception ex)
        {
            Debug.Log(ex.Message);
        }
        
        
        WWW wwwP = new WWW(System.IO.Path.Combine(Application.streamingAssetsPath, "prefabs.bin"));
        while(!wwwP.isDone){}
        
        using(MemoryStream stream1 = new MemoryStream(wwwP.bytes))
        {
            reader = new BinaryReader(stream1);
            try
            {
                // prefabs.bin is name and path string pairs up to its end; a repeated name throws
                // and stops the read, keeping the pairs before it.
                while(stream1.Position != stream1.Length)
                {
                    string name = reader.ReadString();
                    string path = reader.ReadString();
                    m_Flattened.Add(name,path);
                }
            }
            catch(System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
    }
    
    public bool IsFull
    {
        get { return m_IsFull;}
        set 
        {
            // The "IF" key stands only while the game is full, so an unpaid answer is saved as
            // free.
            if(value)
                m_ValMap["IF"] = "true";
            else
                m_ValMap.Remove("IF");
                
            m_IsFull = value;
        }
    }
    
    public string FlatToPath(string a_Name)
    {
        try
        {
            // An unknown name is logged and answered with an empty string instead of an exception.
            return m_Flattened[a_Name];
        }
        catch(System.Exception)
        {
            Debug.Log("Couldn't flat to path: "+a_Name);
        }
        return string.Empty;
    }
    
    public void UpdateLevelAchievements()
    {
    }
    
    public void Save()
    {
        string doc = m_PDP+"SavesDir/main.sav";
        
        // Writing to main.sav.tmp first leaves the old save intact until the final move.
        Stream f = PlatformSpecific.File.Create(doc+".tmp");
        BinaryWriter stream = new BinaryWriter(f);
       
        stream.Write(m_LastWorldCamPos.x);
        stream.Write(m_LastWorldCamPos.y);
        stream.Write(m_LastWorldCamPos.z);
        stream.Write(m_LastWorldCamPos.w);
        stream.Write(m_LastLevelLoaded);
        stream.Write(m_LastTileSetLoaded);
        
        // Counts go out as Int32 and states as Int16 to match ReadInt32 and ReadInt16 in the
        // constructor.
        stream.Write(m_LevelStates.Count);
        foreach(KeyValuePair<string,LevelState> data in m_LevelStates)
        {
            stream.Write(data.Key);
            stream.Write((short)data.Value);
        }
        
        stream.Write(m_ValMap.Count);
        foreach(KeyValuePair<string,string> data in m_ValMap)
        {
            stream.Write(data.Key);
            stream.Write(data.Value);
        }
        
        // Write the last level undo state if we have it
        stream.Write(m_Step);
        stream.Write(m_SavedStates.Count);
        for(int i=0;i < m_SavedStates.Count;i++)
        {
            MemoryStream mS = m_SavedStates[i];
            // Length is a long, so it's written as Int64, matching ReadInt64 on load.
            stream.Write(mS.Length);
            
            // The stream's position may sit at its end after being filled; reading from there
            // would write fewer bytes than the length just stored.
            mS.Position = 0;
            BinaryReader mSReader = new BinaryReader(mS);
            stream.Write(mSReader.ReadBytes((int)mS.Length));
        }
        
        // The old file is deleted and the .tmp stream disposed so the file is closed before the
        // move; a stop between delete and move is recovered by the constructor.
        if(PlatformSpecific.File.Exists(doc))
            PlatformSpecific.File.Delete(doc);
        f.Dispose();
        PlatformSpecific.File.Move(doc+".tmp",doc);
    }

    public void SetState(string a_Level, LevelState a_State)
    {
        // Inserts or overwrites, so the last state set for a level wins.
        if(m_LevelStates.ContainsKey(a_Level))
        {
            m_LevelStates[a_Level] = a_State;
        }
        else
        {
            m_LevelStates.Add(a_Level,a_State);
        }
    }
    
    public LevelState GetState(string a_Level)
    {
        // Levels with no stored state count as Locked.
        return m_LevelStates.ContainsKey(a_Level)?m_LevelStates[a_Level]:LevelState.Locked;
    }
    
    // Get Number of levels that the player has reached max-tercile in
    public void NumLevelsOfMaxCompletedOnTileset(string a_Tileset
                                                ,out uint a_Completed,out uint a_Max)
    {
        a_Completed = 0;
        a_Max = 0;
        // Counts each level the mapping assigns to a_Tileset and those at Completed or later in
        // the enum order; three T1 levels with states Completed, Locked and none give a_Max 3 and
        // a_Completed 1.
        foreach(KeyValuePair<string,string> kvp in m_LevelToTileset)
        {
            if(kvp.Value == a_Tileset)
            {
                a_Max++;
                if(GetState(kvp.Key) >= LevelState.Completed)
                    a_Completed++;
            }
        }
    }
    
    // Get Number of levels that the player has reached max-tercile in
    public uint NumCompleted()
    {
        uint numCompleted = 0;
        // Counts stored states only, so names absent from the level mapping are included too.
        foreach(KeyValuePair<string,LevelState> kvp in m_LevelStates)
        {
            if(kvp.Value >= LevelState.Completed)
                ++numCompleted;
        }
        
        return numCompleted;
    }
    
    // Get Number of levels
    public uint NumLevels()
    {
        return (uint)m_LevelToTileset.Count;
    }
    
    public bool IsAllCompleted()
    {
        // Compares counts only, not names; after that, every stored state must be Completed or
        // later.
        if(m_LevelToTileset.Count != m_LevelStates.Count)
            return false;
            
        foreach(KeyValuePair<string,LevelState> kvp in m_LevelStates)
        {
            if(kvp.Value < LevelState.Completed)
                return false;
        }
        return true;
    }
    
    public string GetTileSetOfLevel(string a_Level)
    {
        // An unknown level makes the Dictionary indexer throw KeyNotFoundException.
        return m_LevelToTileset[a_Level];
    }
    
    
    Dictionary<string,string>       m_Flattened = new Dictionary<string, string>(); // Key: a level-index name,value: the prefab's path
    /// <summary>
    /// String settings saved with the game; keys used include "IF", "Music" and "SFX".
    /// </summary>
    public Dictionary<string,string>m_ValMap = new Dictionary<string, string>();
    Dictionary<string,string>       m_LevelToTileset = new Dictionary<string, string>();     // Key: The level's name,Value: The tileset name string

    Dictionary<string,LevelState>   m_LevelStates = new Dictionary<string, LevelState>();    // Key: The level's name,Value: The level state
    
    string  m_LastLevelLoaded = string.Empty;
    string  m_LastTileSetLoaded = string.Empty;
    
    /// <summary>
    /// Saved and loaded as four floats; keeps this value until a save file replaces it.
    /// </summary>
    public Vector4      m_LastWorldCamPos = new Vector4(-10000.0f,-10000.0f,-10000.0f,-10000.0f);
    
    // Undo redo stuff
    public List<MemoryStream>   m_SavedStates = new List<MemoryStream>();   
    /// <summary>
    /// Written as Int32 just before the undo states and read back unchanged.
    /// </summary>
    public int                  m_Step = 0;
    /// <summary>
    /// Persistent data path with a trailing slash; main.sav lives in its SavesDir folder.
    /// </summary>
    private string              m_PDP;
    /// <summary>
    /// First UInt32 of lvlmapping.bin, exposed through NumClickablesAchievement.
    /// </summary>
    private uint                m_NumClickables;
    
    private bool m_IsFull = false;
    
    private static SaveStateManager m_Instance;
}
