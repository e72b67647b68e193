/*
 * Draws a random force and destroys itself after seven seconds; its Moving method pushes with a
 * fixed 0.5 along +Z.
 */
using UnityEngine;
public class Ochky1000 : MonoBehaviour
{
    private Rigidbody m_rb;
    private float _force;
    private void Start()
    {
        m_rb = GetComponent<Rigidbody>();
        _force = Random.Range(3f, 6f);
        Destroy(gameObject, 7f);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void Moving()
    {
        m_rb.AddForce(Vector3.forward * 0.5f, ForceMode.Force);
    }
}
