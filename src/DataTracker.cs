using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

/// <summary>
/// Singleton holding a tree of timed stamps under one Root stamp.
/// </summary>
public class DataTracker{
	//treat this as "write only" use Instance when you need to write to use it
	public class Stamp{
		
		private bool m_Closed = false;
		private Stamp m_Parent;
		private DateTime m_Created;
		private DateTime m_Ended;
		//to make it easier to read the stamps...
		private string m_Event;
		
		//no duplicate keys allowed, it will simply assign over,
		//m_Attributes[key] = val;
		private SortedDictionary<string, string> m_Attributes = new SortedDictionary<string, string>();
		private List<Stamp> m_SubStamps = new List<Stamp>();
		
		public Stamp(string a_Event){
			m_Event = a_Event;
			m_Created = DateTime.Now;
		}
		
		/// <summary>
		/// The child stays open until Close, and is written out either way.
		/// </summary>
		public Stamp StartSubStamp(string a_Event){
			Stamp p = new Stamp(a_Event);
			m_SubStamps.Add(p);
			p.m_Parent = this;
			return p;
		}
		//stamp an instance... it will be auto closed...
		public Stamp AtomicEvent(string a_Event){
			Stamp p = new Stamp(a_Event);
			// Closed before it is added, so its start and end times are practically equal.
			p.Close();
			m_SubStamps.Add(p);
			p.m_Parent = this;
			return p;
		}
		
		//indicate that we're done, but don't have to be
		//done to be logged...
		public void Close(){
			m_Closed = true;
			m_Ended = DateTime.Now;
		}
		
		//no duplicate keys, if a key's already there it will just
		//overwrite
		public void SetAttribute(string a_Attribute, string a_Value){
			if(m_Attributes.ContainsKey(a_Attribute)){
				m_Attributes[a_Attribute] = a_Value;
			}else{
				m_Attributes.Add(a_Attribute, a_Value);
			}
			
		}
		
		public void WriteOut(XmlTextWriter a_Writer){
			//create stamp node
			a_Writer.WriteStartElement("Stamp");
		
			// hh is the 12-hour clock without AM/PM; an unclosed stamp writes its default end
			// time, 12:00:00.
			a_Writer.WriteAttributeString("StartTime",string.Format("{0:hh:mm:ss}",m_Created));
			a_Writer.WriteAttributeString("EndTime",string.Format("{0:hh:mm:ss}",m_Ended));
			a_Writer.WriteAttributeString("Event", m_Event);
			
			foreach(KeyValuePair<string, string> kv in m_Attributes){
				// Keys become XML attribute names, written in sorted order, so they must be valid
				// XML names.
				a_Writer.WriteAttributeString(kv.Key, kv.Value);
			}
			
			foreach(Stamp s in m_SubStamps){
				s.WriteOut(a_Writer);
			}
			
			a_Writer.WriteEndElement();
		}
	}
	
	
	//the stamp data
	private Stamp m_Root = new Stamp("Root");
	//singletone implementation
	private static DataTracker m_Instance;
	
	private DataTracker(){
		
	}
	
	public Stamp GetRoot(){
		return m_Root;
	}
	
	
	~ DataTracker (){
		string fileName = string.Format("playdata-{0:yyyy-MM-dd_hh-mm-ss-tt}.xml", DateTime.Now);
	}
	
	public static DataTracker Instance(){
		if(m_Instance == null){
			// Created lazily on the first call.
			m_Instance = new DataTracker();
		}
		return m_Instance;
	}
}
