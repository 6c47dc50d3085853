/*
 * Loads baked vertex animations in the PC2 point-cache format and plays them by writing mesh
 * vertices every frame. VertexAnimationCache is a lazily built singleton that, on first use, reads
 * an index of paths from streaming assets, decodes each listed file into per-frame vertex lists,
 * and groups them by folder, then clip name. A VertexAnimator takes one folder's clips in Setup,
 * advances the head of its queue in Update, blends the two nearest frames, and raises
 * m_AnyAnimationCompleted when a play-to-end clip finishes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

public class PointCacheFile
{
	/// <summary>
	/// Seconds per sample step; the loader fixes it at 1/30 instead of reading it from the file.
	/// </summary>
	public float m_InverseFps;
	public float m_SampleRate;
	public List<List<Vector3>> m_VertexCoords = new List<List<Vector3>>();
	/// <summary>
	/// Set when the file name contains Idle; an idle clip at the queue head counts as resolved.
	/// </summary>
	public bool m_IsIdle;
};

public class VertexAnimationCache
{
	private static VertexAnimationCache m_Instance = null;
	private SortedDictionary<string, SortedDictionary<string, PointCacheFile>> m_Anims = new SortedDictionary<string, SortedDictionary<string, PointCacheFile>>();

	private VertexAnimationCache()
	{
		string	filePath = Application.streamingAssetsPath + "/PC2.bin";
		WWW		myWWW = new WWW(filePath);
		// Busy-waits on the load, so the constructor returns only after every listed file has been
		// read.
		while(!myWWW.isDone) {}
		
		MemoryStream memStream = new MemoryStream(myWWW.bytes);
		myWWW.Dispose();
		
		BinaryReader indexReader = new BinaryReader(memStream);
		
		try
		{
			// The index is a run of length-prefixed strings, each a path appended directly to the
			// streaming assets path.
			while(memStream.Position != memStream.Length) {
				string fileName = indexReader.ReadString();  
				PointCacheFile anim = new PointCacheFile();
				try {
					WWW		animWWW = new WWW(Application.streamingAssetsPath + fileName);
					while(!animWWW.isDone) {}

					MemoryStream	animFileMem = new MemoryStream(animWWW.bytes);
					animWWW.Dispose();
					BinaryReader	reader = new BinaryReader(animFileMem);
					
					//.pc2
					anim.m_IsIdle = fileName.Contains("Idle");
                    // PC2 header: 12-char signature, version, point count, start frame, sample
                    // rate, then sample count.
                    reader.ReadChars(12);
                    reader.ReadInt32();
					int num_points = reader.ReadInt32();
					reader.ReadSingle(); //StartFrameF
					anim.m_SampleRate = reader.ReadSingle(); //SampleRateF
					anim.m_InverseFps = 0.033333335f;

					int frameCount = reader.ReadInt32();
					for(int i = 0; i < frameCount; i++) {
						List<Vector3> pointList = new List<Vector3>();
						
						for(int pointLoop = 0; pointLoop < num_points; pointLoop++) {
                            Vector3 point = new Vector3();
                            UnitySerialize.Load(ref reader, ref point);
							pointList.Add(point);
						}
						
						anim.m_VertexCoords.Add(pointList);
					}

					if(animFileMem != null) {
						animFileMem.Dispose();
					}
				} catch(Exception e) {
					// A file that fails to load is still registered below, possibly with no
					// frames.
					Debug.Log("Fail: " + e.Message + " @ file: " + fileName);
				}
				
				// Key is the folder with slashes normalised and the PC2Files segment dropped; a
				// repeated clip name in one folder makes Add throw, ending the index read.
				string dirName = Path.GetDirectoryName(fileName).Replace("\\", "/").Replace("/PC2Files/", string.Empty);
				if(!m_Anims.ContainsKey(dirName)) {
					m_Anims.Add(dirName, new SortedDictionary<string, PointCacheFile>());
				}
				m_Anims[dirName].Add(Path.GetFileNameWithoutExtension(fileName), anim);
			}
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
		}
		
		if(memStream != null)
		{
			memStream.Dispose();
		}
	}

	public static VertexAnimationCache Instance()
	{
		if(m_Instance == null) {
			m_Instance = new VertexAnimationCache();
		}

		return m_Instance;
	}

	public SortedDictionary<string, PointCacheFile> GetAnimations(string a_Directory)
	{
		if(m_Anims.ContainsKey(a_Directory)) {
			return m_Anims[a_Directory];
		} else {
			return null;
		}
	}
};

public class VertexAnimator : MonoBehaviour, IIsResolved
{
	public string m_AnimFolder;
	SortedDictionary<string, PointCacheFile> m_Anims = new SortedDictionary<string, PointCacheFile>();

	private class PlayData
	{
		public PlayMode PM;
		public PointCacheFile PCF;
		public float Speed;
		public float Time;

		public PlayData(PlayMode a_PM, PointCacheFile a_PCF, float a_Speed)
		{
			PM = a_PM;
			PCF = a_PCF;
			Speed = a_Speed;
			Time = 0.0f;
		}

	}

	List<PlayData> m_PlayingQueue = new List<PlayData>();

	public enum PlayMode
	{
		ToEnd,
		Loop,
	};

	public delegate void AnimationEvent(string a_Animaton);
	public event AnimationEvent m_AnyAnimationCompleted;

	void Setup()
	{
		// Must run before Play or Queue; an unknown folder leaves m_Anims null, so later lookups
		// throw.
		m_Anims = VertexAnimationCache.Instance().GetAnimations(m_AnimFolder);
	}

	/// <summary>
	/// Drops everything queued, including the clip in progress, then adds the new clip.
	/// </summary>
	public void Play(string a_Anim, PlayMode a_Mode, float a_Speed = 1.0f)
	{
		m_PlayingQueue.Clear();
		Queue(a_Anim, a_Mode, a_Speed);
	}

	public bool IsResolved()
	{
		return m_PlayingQueue.Count == 0 || m_PlayingQueue[0].PCF.m_IsIdle == true;
	}

	public void Queue(string a_Anim, PlayMode a_Mode, float a_Speed = 1.0f)
	{
		try
		{
			// An unknown name or unset folder only logs, and nothing is queued.
			PlayData newData = new PlayData(a_Mode, m_Anims[a_Anim], a_Speed);
			m_PlayingQueue.Add(newData);
		}
		catch(Exception e)
		{
			Debug.Log("Couldn't play animation: " + a_Anim + "\n error was: " + e.Message);
		}
	}

	float _GetLength(PointCacheFile a_Anim)
	{
		// Length in seconds: for example, sample rate 1, 30 frames and the fixed 1/30 step give 1
		// second.
		return a_Anim.m_SampleRate * a_Anim.m_VertexCoords.Count * a_Anim.m_InverseFps;
	}

	void _SetTime(PointCacheFile a_Anim, float a_Time)
	{
		// Clamped so any time past the end shows the last frame.
		float time = Math.Min(a_Time, _GetLength(a_Anim));
		
		Mesh meshAttached = gameObject.GetComponent<MeshFilter>().mesh;

		// Each cached frame lasts sample rate times inverse fps, as in _GetLength. Example: sample
		// rate 1, inverse fps 0.1 and time 0.25 give index 2.5, so frames 2 and 3 are blended half
		// and half.
		float frameIndex = time / (a_Anim.m_SampleRate * a_Anim.m_InverseFps); 
		int min = Math.Min(Mathf.FloorToInt(frameIndex), a_Anim.m_VertexCoords.Count - 1);
		int max = Math.Min(Mathf.CeilToInt(frameIndex), a_Anim.m_VertexCoords.Count - 1);

		// Equal indices mean an exact frame or the clamped end, so that frame is copied without
		// blending.
		if(min != max)
		{
			float fraction = frameIndex - min;

			Vector3[] primeArray = a_Anim.m_VertexCoords[min].ToArray();
			List<Vector3> otherArray = a_Anim.m_VertexCoords[max];
			for(int i = 0; i < primeArray.Length; i++)
			{
                primeArray[i] = (primeArray[i] * (1.0f - fraction) + otherArray[i] * fraction);
			}

			meshAttached.vertices = primeArray;
		} 
		else
		{
            meshAttached.vertices = a_Anim.m_VertexCoords[min].ToArray();
		}
	}
	
	/// <summary>
	/// Stops playback and shows one frame; unlike Queue, an unknown name throws here.
	/// </summary>
	public void PoseAnim(string a_Anim, float a_Time)
	{
		m_PlayingQueue.Clear();
		_SetTime(m_Anims[a_Anim], a_Time);
	}

	public float GetLength(string a_Anim)
	{
		try
		{
			return _GetLength(m_Anims[a_Anim]);
		}
		catch(Exception e)
		{
			Debug.Log(e.Message);
			Debug.Log(a_Anim);
			return 0.0f;
		}
	}

	public bool Playing
	{
		get
		{
			return m_PlayingQueue.Count != 0;
		}
	}

	public void Update()
	{
		if(m_PlayingQueue.Count == 0)
		{
			return;
		}

		var playing = m_PlayingQueue[0];
		float length = _GetLength(playing.PCF);
		if(playing.PM == PlayMode.Loop)
		{
			// Looping wraps with modulo, so Time stays below length and a looping clip never
			// completes or leaves the queue.
			playing.Time = (playing.Time + Time.deltaTime * playing.Speed) % length;
		}
		else
		{
			// Clamping makes Time land exactly on length, which the equality test below relies on.
			playing.Time = Math.Min(length, playing.Time + Time.deltaTime * playing.Speed);
		}

		_SetTime(playing.PCF, playing.Time);

		if(playing.Time == length)
		{
			// find animation by "reference"
			if(m_AnyAnimationCompleted != null)
			{
				foreach(var kvp in m_Anims)
				{
					if(kvp.Value == playing.PCF)
					{
						m_AnyAnimationCompleted(kvp.Key);
						break;
					}
				}
			}

			// A handler may have called Play, which already replaced the finished clip.
			m_PlayingQueue.Remove(playing);
		}
	}
};
