/*
 * Contract for objects that write their state to a binary stream and read it back.
 */
using UnityEngine;
using System.IO;

interface ISavesState
{
    void Save(ref BinaryWriter a_Sink);
    void Load(ref BinaryReader a_Source);
};
