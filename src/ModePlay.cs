using UnityEngine;

public class ModePlay : MonoBehaviour
{
    public int m_ModePlay;
    public GameManager m_GameManager;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Passes this button's mode number, set in the Inspector, to GameManager.
    /// </summary>
    private void OnMouseDown()
    {
        m_GameManager.SetModePlay(m_ModePlay);
    }
}
