using System.IO;

/// <summary>
/// Reads one value from the stream into the given field.
/// </summary>
public static class LoadHelper
{
	public static void Load(ref BinaryReader a_Source, ref int a_Dest)
	{
		a_Dest = a_Source.ReadInt32();
	}

	public static void Load(ref BinaryReader a_Source, ref float a_Dest)
	{
		a_Dest = a_Source.ReadSingle();
	}
}
