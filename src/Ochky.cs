/*
 * A spawned effect that draws a random push of 3 to 6, is pushed along +Z every frame and destroys
 * itself after one second.
 */
using UnityEngine;
public class Ochky : MonoBehaviour
{
    private Rigidbody m_rb;
    private float _force;
    private void Start()
    {
        m_rb = GetComponent<Rigidbody>();
        _force = Random.Range(3f, 6f);
        Destroy(gameObject, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        Moving();
    }

    private void Moving()
    {
        m_rb.AddForce(Vector3.forward * _force, ForceMode.Force);
    }
}
