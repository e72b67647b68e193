/*
 * Moves its object along X by 0.01 each physics step, sweeping from its start position up to 0.7
 * to the left and back.
 */
using UnityEngine;

public class Strelka : MonoBehaviour
{
    private Transform m_Transform;
    private float m_X;
    private bool m_MoveLeft;

    private void Start()
    {
        m_Transform = GetComponent<Transform>();
        m_X = m_Transform.position.x;
        m_MoveLeft = true;
    }

    // Update is called once per frame
    void Update()
    {
    }


    private void FixedUpdate()
    {
        // Direction changes only past a bound, so inside the 0.7 band the object keeps its current
        // heading.
        if (m_X - transform.position.x > 0.7f)
        {
            m_MoveLeft = false;
        }
       else if (m_X - transform.position.x < 0f)
        {
            m_MoveLeft = true;
        }

        float koeff = -0.01f;
        if (!m_MoveLeft) koeff = -koeff;

        Vector3 pos = m_Transform.position;
        pos.x += koeff;
        m_Transform.position = pos;
    }
}
