/*
 * Gathers file-system and path access behind static wrappers around System.IO and Unity's
 * persistent data path. Most methods pass their arguments straight through, so the underlying
 * exceptions reach the caller unchanged. Create is different: when the target folder is missing,
 * it creates the folder and tries once more.
 */
using System;
using System.IO;
using UnityEngine;

namespace PlatformSpecific
{
    public class Type
    {
        public static Guid GetGUID(System.Type a_Type)
        {
            // Returns the GUID the runtime reports for the type.
            return a_Type.GUID;
        }
    }

    public class File
    {
        /// <summary>
        /// Disposing the reader also closes its underlying stream.
        /// </summary>
        public static void CloseStream(StreamReader a_Reader)
        {
            a_Reader.Dispose();
        }

        public static string[] GetFilesInFolder(string a_Folder)
        {
            return System.IO.Directory.GetFiles(a_Folder);
        }

        public static string[] GetFoldersInFolder(string a_Folder)
        {
            return System.IO.Directory.GetDirectories(a_Folder);
        }

        /// <summary>
        /// Unity's per-user writable folder, used as the root for saved data.
        /// </summary>
        public static string GetPersistentDataPath()
        {
            return Application.persistentDataPath;
        }

        public static void CreateDirectory(string a_Folder)
        {
            System.IO.Directory.CreateDirectory(a_Folder);
        }

        public static void Move(string source, string destination)
        {
            System.IO.File.Move(source, destination);
        }

        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static string ReadAllText(string path)
        {
            return System.IO.File.ReadAllText(path);
        }

        public static byte[] ReadAllBytes(string path)
        {
            return System.IO.File.ReadAllBytes(path);
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
            System.IO.File.WriteAllBytes(path, data);
        }

        public static void WriteAllText(string path, string data)
        {
            System.IO.File.WriteAllText(path, data);
        }

        public static void Delete(string path)
        {
            System.IO.File.Delete(path);
        }

        public static Stream Open(string path)
        {
            return System.IO.File.OpenRead(path);
        }

        /// <summary>
        /// For a path such as persistent/SavesDir/Mappings.dat with no SavesDir yet, the first
        /// attempt throws, the folder is created, and the second attempt opens the file; any other
        /// error, or a second failure, goes back to the caller.
        /// </summary>
        public static Stream Create(string path)
        {
            Stream stream;
            try
            {
                stream = System.IO.File.Create(path);
            }
            catch (DirectoryNotFoundException)
            {
                //Create the directory if it doesn't exist.
                CreateDirectory(Path.GetDirectoryName(path));
                stream = System.IO.File.Create(path);
            }

            return stream;
        }
        public static StreamWriter CreateText(string path)
        {
            return System.IO.File.CreateText(path);
        }

        public static StreamReader OpenText(string path)
        {
            return System.IO.File.OpenText(path);
        }
    }
}
