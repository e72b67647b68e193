using UnityEngine;
public class Reset : MonoBehaviour
{
    public GameManager m_GameManager;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnMouseDown()
    {
        // Mode 3 has its own reshuffle routine; every other mode uses Moving.
        if (m_GameManager.m_ModePlay == 3)
        {
            m_GameManager.Moving2_Reset();
        }
        else
        {
            m_GameManager.Moving();
        }
    }
}
