/*
 * When another collider enters this object's trigger, and both this bubble and the other's parent
 * TargetObject are in magnet mode, pushes the other's Rigidbody2D toward this object with a force
 * of 10.
 */
using UnityEngine;
public class Trigger : MonoBehaviour
{
    private TargetObject m_TargetObject;
    void Start()
    {
        m_TargetObject = GetComponent<TargetObject>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        // This log is written on every trigger entry, before the magnet checks.
        Debug.Log("Идет применение силы");
        if (!m_TargetObject.m_IsMagnite) return;
        TargetObject targetObject = other.gameObject.GetComponentInParent<TargetObject>();
        if (!targetObject) return;
        if (!targetObject.m_IsMagnite) return;
        Vector3 direction = ((this.transform.position) - (targetObject.transform.position)).normalized;
        direction = direction * 10f;
        targetObject.GetComponent<Rigidbody2D>().AddForce(direction, ForceMode2D.Force);
    }
}
