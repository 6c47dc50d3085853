/*
 * Drives the first tutorial. Start shows the movement hints after 1 second and records the snake's
 * start position; once the snake gets more than 2 units away, the movement hints despawn and the
 * camera hints appear. After load, each fruit arrow shows only if food is in its cell and hides
 * when that food is eaten. m_DropControls clears the snake reference, which stops the movement
 * check.
 */
using UnityEngine;

public class TutorialStuff : MonoBehaviour {

	GameObject snake;

	Vector3 snakeStartPos;

	bool snakeHasMoved;

	public GameObject moveTutorial;
	public GameObject camTutorial;
	
	public GameObject fruit1Arrow;
	public GameObject fruit2Arrow;

	public Point2DI m_FruitCell1;
	public Point2DI m_FruitCell2;

	public GameObject m_GridLogic;

	GameObject m_Camera;
	GameObject m_Fruit1;
	GameObject m_Fruit2;

	void UnsetSnake()
	{
		snake = null;
	}

	void LoadDone()
	{
		GridLogic gl = m_GridLogic.GetComponent<GridLogic>();
		m_Fruit1 = gl.WhatOccupies(m_FruitCell1).Find(x=>x.GetComponent<Food>() != null);
		m_Fruit2 = gl.WhatOccupies(m_FruitCell2).Find(x=>x.GetComponent<Food>() != null);
		if(m_Fruit1 != null)
		{
			m_Fruit1.GetComponent<Food>().m_EatCallback += FirstFruitEaten;
		}
		if(m_Fruit2 != null)
		{
			m_Fruit2.GetComponent<Food>().m_EatCallback += SecondFruitEaten;
		}
		// An arrow with no food in its cell stays hidden.
		fruit1Arrow.SetActive(m_Fruit1 != null);
		fruit2Arrow.SetActive(m_Fruit2 != null);

		snake = Utility.FindChildWithScript<Snake>(m_GridLogic.transform).gameObject;
		snake.GetComponent<Snake>().m_DropControls += UnsetSnake;
	}

	void FirstFruitEaten(GameObject a_Snake)
	{
		fruit1Arrow.SetActive(false);
	}

	void SecondFruitEaten(GameObject a_Snake)
	{
		fruit2Arrow.SetActive(false);
	}
	
	// Use this for initialization
	void Start () {
		GridLogic gl = m_GridLogic.GetComponent<GridLogic>();
		gl.FinnishedLoad += LoadDone;
		snake = Utility.FindChildWithScript<Snake>(m_GridLogic.transform).gameObject;
		snakeStartPos = snake.transform.position;

		moveAnims = moveTutorial.GetComponentsInChildren<Animation>();
		camAnims = camTutorial.GetComponentsInChildren<Animation>();

		foreach(Animation a in moveAnims)
		{
			a.transform.SendMessage("SpawnDelayed", 1.0f, SendMessageOptions.DontRequireReceiver);
		}
	}

	Animation[] moveAnims;
	Animation[] camAnims;
	
	// Update is called once per frame
	void Update () {
		// snakeHasMoved makes this run once; for example, a snake 1.5 units from its start
		// position doesn't trigger it, but one 2.5 units away does.
		if(snake != null && Vector3.Distance(snake.transform.position, snakeStartPos) > 2f && !snakeHasMoved)
		{
			foreach(Animation a in moveAnims)
			{
				a.transform.SendMessage("Despawn", SendMessageOptions.DontRequireReceiver);
			}
			camTutorial.SetActive(true);

			foreach(Animation a in camAnims)
			{
				a.transform.SendMessage("SpawnDelayed", 0.1f, SendMessageOptions.DontRequireReceiver);
			}

			snakeHasMoved = true;
		}
	}
}
