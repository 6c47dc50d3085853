/*
 * Spawns m_Effect when the food at m_FruitCell is eaten by a snake whose shape has exactly
 * m_LengthToTrigger cells. Start caches the first active GUICallbacks object and waits for grid
 * load. LoadDone hooks the food's eat callback. Eaten places the effect under that object's Undo
 * transform.
 */
using UnityEngine;

public class TriggerStuckFoodUndo : MonoBehaviour {

	public Point2DI m_FruitCell;

	GameObject m_Camera;

	public GameObject m_Effect;

	public int m_LengthToTrigger;

	// Use this for initialization
	void Start ()
	{
		GridLogic gl = GameObject.Find("GridLogic").GetComponent<GridLogic>();
		m_Camera = System.Array.Find(GameObject.FindObjectsOfType<GUICallbacks>(), x=>x.gameObject.activeSelf).gameObject;
		gl.FinnishedLoad += LoadDone;
	}

	void LoadDone()
	{
		GridLogic gl = GameObject.Find("GridLogic").GetComponent<GridLogic>();
		GameObject fruit = gl.WhatOccupies(m_FruitCell).Find(x=>x.GetComponent<Food>() != null);
		if(fruit != null)
		{
			fruit.GetComponent<Food>().m_EatCallback += Eaten;
		}
	}

	void Eaten(GameObject a_Snake)
	{
		if(IOccupier.GetShape(a_Snake).Count == m_LengthToTrigger)
		{
			Transform parent = Utility.RecurseFind("Undo", m_Camera.transform);
			GameObject spawned = (GameObject)Instantiate(m_Effect);
			Utility.ReparentNoFuck(spawned.transform, parent.transform);
		}
	}
}
