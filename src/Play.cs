using UnityEngine;

public class Play : MonoBehaviour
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
    /// A click on this object's collider starts play.
    /// </summary>
    private void OnMouseDown()
    {
        m_GameManager.StartPlay();
    }
}
