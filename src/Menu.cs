using UnityEngine;

public class Menu : MonoBehaviour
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
    /// <summary>
    /// Needs a collider on this object for the click to arrive.
    /// </summary>
    private void OnMouseDown()
    {
        m_GameManager.OpenMenu();
    }
}
