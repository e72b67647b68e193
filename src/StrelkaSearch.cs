/*
 * Moves its object back and forth along X by 0.01 each physics step within a 0.7 band beside its
 * start position. m_MoveLeft, set to true at Start, selects which side the band lies on. Left
 * holds the direction of the current step.
 */
using UnityEngine;
public class StrelkaSearch : MonoBehaviour
{
    [HideInInspector]
    public float m_X;
    private Transform m_Transform;
    [HideInInspector]
    public bool m_MoveLeft;
    [HideInInspector]
    public bool Left;
    void Start()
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
        // With m_MoveLeft true the band runs from the start to 0.7 on +X, and Left begins false,
        // so the first steps go +X. Otherwise the band lies on -X and the first step goes -X.
        if (m_MoveLeft)
        {
            if ((transform.position.x - m_X) > 0.7f)
            {
                Left = true;
            }
            else if ((transform.position.x) <= m_X)
            {
                Left = false;
            }
        }
        else
        {
            if ((transform.position.x - m_X) < -0.7f)
            {
                Left = false;
            }
            else if ((transform.position.x) >= m_X)
            {
                Left = true;
            }
        }

        // Left true gives a step of -0.01 on X; false gives +0.01.
        float koeff = -0.01f;
        if (!Left) koeff = -koeff;

        Vector3 pos = m_Transform.position;
        pos.x += koeff;
        m_Transform.position = pos;
    }
}
