/*
 * Holds one shared InControl action set for movement, panning, zoom and button actions. The
 * constructor creates the actions, sets the rules for rebinding, and loads the saved bindings
 * file, or the defaults file in streaming assets if none has been saved. SaveFile writes the set's
 * serialized string to the saved file, and each load then adds Escape to Menu.
 */
using System;
using System.IO;
using UnityEngine;
using InControl;

public class MappedInput : PlayerActionSet
{
    //Always have a single instance for this actionset
    private static MappedInput m_Instance = null;

    public PlayerAction m_Undo;
    public PlayerAction m_ResetLevel;
    public PlayerAction m_Menu;

    public PlayerAction m_Accept;
    public PlayerAction m_Cancel;

    public PlayerAction m_ChangeBird;
    public PlayerAction m_SwitchBird;

    public PlayerTwoAxisAction m_Move;
    public PlayerTwoAxisAction m_Pan;
    public PlayerOneAxisAction m_Zoom;

    private string DefFile = "";
    private string MappingsFile = "";

    // Functional singleton
    private MappedInput()
    {
        // Defaults come from streaming assets and are read back through WWW, the same way as the
        // saved file.
        DefFile = Path.Combine(Application.streamingAssetsPath, "Mappings_default.dat");
        MappingsFile = PlatformSpecific.File.GetPersistentDataPath() + "/SavesDir/Mappings.dat";

        m_Move = CreateTwoAxisPlayerAction(CreatePlayerAction("Left"), CreatePlayerAction("Right"), CreatePlayerAction("Down"), CreatePlayerAction("Up"));
        m_Pan = CreateTwoAxisPlayerAction(CreatePlayerAction("Pan Left"), CreatePlayerAction("Pan Right"), CreatePlayerAction("Pan Down"), CreatePlayerAction("Pan Up"));
        m_Zoom = CreateOneAxisPlayerAction(CreatePlayerAction("Zoom In"), CreatePlayerAction("Zoom Out"));
        m_Undo = CreatePlayerAction("Undo");
        m_ChangeBird = CreatePlayerAction("Switch Bird");
        m_ResetLevel = CreatePlayerAction("Reset Level");
        m_Menu = CreatePlayerAction("Menu");

        m_Accept = CreatePlayerAction("Accept");
        m_Cancel = CreatePlayerAction("Cancel");

        // Up to three bindings per action, and one input may be bound to several actions.
        ListenOptions.AllowDuplicateBindingsPerSet = true;
        ListenOptions.MaxAllowedBindings = 3;
        //Escape key is not allowed.
        ListenOptions.OnBindingFound = (action, binding) =>
        {
            // Escape ends listening for that action and is not bound, so it stays reserved for
            // Menu.
            if (binding == new KeyBindingSource(Key.Escape))
            {
                action.StopListeningForBinding();
                return false;
            }
            return true;
        };

        ListenOptions.OnDuplicateBindingFound = (action, binding) =>
        {
            return true;
        };

        if (PlatformSpecific.File.Exists(MappingsFile))
        {
            LoadBindingsFromFile(MappingsFile);
        }
        else
        {
            LoadBindingsFromFile(DefFile);
        }
    }

    public void LoadDefaults()
    {
        LoadBindingsFromFile(DefFile);
    }

    protected void LoadBindingsFromFile(string a_File)
    {
        try
        {
            WWW www = new WWW(a_File);
            // Blocks the calling thread until the read finishes.
            while (!www.isDone) { }
            MemoryStream stream = new MemoryStream(www.bytes);
            BinaryReader reader = new BinaryReader(stream);

            // Both files hold a single length-prefixed string, the same format SaveFile writes
            // with BinaryWriter.
            String data = reader.ReadString();
            Load(data);

            stream.Close();
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            // A saved file that cannot be read gives way to the defaults.
            if (a_File != DefFile) LoadBindingsFromFile(DefFile);
        }

        // Added after every load, including LoadDefaults, so Menu keeps Escape whatever the file
        // contained.
        m_Menu.AddDefaultBinding(Key.Escape);
    }

    public void SaveFile()
    {
        Stream stream = PlatformSpecific.File.Create(MappingsFile);
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(Save());
        stream.Dispose();
    }

    /// <summary>
    /// Created on first use; every caller then shares this instance and its bindings.
    /// </summary>
    public static MappedInput Instance()
    {
        if (m_Instance == null)
        {
            m_Instance = new MappedInput();
        }

        return m_Instance;
    }
}
