using UnityEngine;
using System.IO;

/// <summary>
/// A fruit: blocks and holds like a wall, but a snake's head may move into it to eat it.
/// </summary>
public class Food : StaticOccupier, ISavesState
{
	public delegate void EatDelegate(GameObject a_Snake);

	public event EatDelegate m_EatCallback;

	bool m_Eaten = false;

	public void Eaten(GameObject a_Snake)
	{
		m_Eaten = true;
		if(m_EatCallback != null)
		{
			m_EatCallback(a_Snake);
		}
		gameObject.SetActive(false);
	}

	public void Save(ref BinaryWriter a_Sink)
	{
		a_Sink.Write(m_Eaten);
	}

	public void Load(ref BinaryReader a_Source)
	{
		bool l_Eaten = a_Source.ReadBoolean();
		// Listeners subscribe again on every FinnishedLoad.
		m_EatCallback = null;
		if(m_Eaten && !l_Eaten)
		{
			BroadcastMessage("StartSpawn", SendMessageOptions.DontRequireReceiver);
		}
		m_Eaten = l_Eaten;
	}
}
