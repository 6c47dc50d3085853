/*
 * Saves and restores local position, scale and rotation through UnitySerialize. Load must read in
 * the same order Save writes, so change both together. This order differs from UnitySerialize's
 * Transform overload, which writes position, rotation, then scale.
 */
using UnityEngine;
using System.IO;

public class TransformSaver : MonoBehaviour, ISavesState {

	public void FinnishedLoad()
	{}
	
	public void Save(ref BinaryWriter a_Sink)
	{
		UnitySerialize.Save(ref a_Sink, gameObject.transform.localPosition);
		UnitySerialize.Save(ref a_Sink, gameObject.transform.localScale);
		UnitySerialize.Save(ref a_Sink, gameObject.transform.localRotation);
	}
	
	public void Load(ref BinaryReader a_Source)
	{
		Vector3 t = new Vector3();
		UnitySerialize.Load(ref a_Source, ref t);
		gameObject.transform.localPosition = t;
		UnitySerialize.Load(ref a_Source, ref t);
		gameObject.transform.localScale = t;
		Quaternion q = new Quaternion();
		UnitySerialize.Load(ref a_Source, ref q);
		gameObject.transform.localRotation = q;
	}
}
