/*
 * Sets a random starting angle about Z from 0 to 359 degrees, then spins at m_Speed times a random
 * integer from -180 to 179 degrees per second.
 */
using System;
using UnityEngine;

public class RandomSpin : MonoBehaviour
{
    public float m_Speed;

    void Start()
    {
        m_Speed = m_Speed * UnityEngine.Random.Range(-180, 180);
        transform.rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0, 360), Vector3.forward);
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = transform.rotation * Quaternion.AngleAxis(m_Speed * Time.deltaTime, Vector3.forward);
    }
}
