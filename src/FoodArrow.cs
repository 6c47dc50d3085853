/*
 * Shows this arrow only while a Food sits in the grid cell one step below it (y − 1), checked when
 * the grid finishes loading. The arrow hides once that food's eat callback fires.
 */
using UnityEngine;

public class FoodArrow : MonoBehaviour {
	
	GridLogic m_GL;
	
	// Use this for initialization
	void Start () {
		m_GL = GameObject.Find("GridLogic").GetComponent<GridLogic>();
		m_GL.FinnishedLoad += GetFruit;
	}

	void GetFruit()
	{
		GameObject fruit = m_GL.WhatOccupies(m_GL.GetPosition(gameObject) + new Point2DI(0, -1)).Find(x=>x.GetComponent<Food>() != null);
		if(fruit != null)
		{
			fruit.GetComponent<Food>().m_EatCallback += Eaten;
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	void Eaten(GameObject a_Snake)
	{
		gameObject.SetActive(false);
	}

}
