/*
 * A bubble's physics and match search. Each FixedUpdate, a normal bubble gets speed-based drag
 * and, when slow, a Z push that depends on its X position. A bubble with m_IsGol set instead gets
 * a constant -Z push. Holding the left button over a non-bomb bubble while the GameManager's
 * m_IsOver flag is false sets that flag. It then starts a flood fill that marks touching bubbles
 * of the same type and counts them into m_CountBubble. All searches walk the GameManager's shared
 * bubble arrays and read each other's flags.
 */
using UnityEngine;

public class TargetObject : MonoBehaviour
{
    /// <summary>
    /// When true, FixedUpdate skips drag and the X-based push and applies only the constant -Z
    /// force.
    /// </summary>
    public bool m_IsGol;
    /// <summary>
    /// Compared as a string: only equal types join a chain, and "bomba1" marks a bomb, which is
    /// excluded from mouse searches.
    /// </summary>
    public string m_Type;
    [HideInInspector]
    public Rigidbody m_rb3d;
    [HideInInspector]
    public GameManager m_GameManager;
    /// <summary>
    /// Speed threshold of 2: above it, drag is applied and the X-based push is withheld.
    /// </summary>
    private float m_MinSpeed = 2f;
    [HideInInspector]
    public bool m_IsMagnite;
    [HideInInspector]
    public bool m_IsForce;
    [HideInInspector]
    public bool m_YetFind;
    [HideInInspector]
    public bool m_YetFindBomba;
    [HideInInspector]
    public GameObject m_YetBombaGameObject;
    private float m_RadiusMagnite = 0.75f;
    /// <summary>
    /// Distance of 1.4 between centres within which two bubbles count as touching.
    /// </summary>
    private float m_RadiusDestroy = 1.4f;
    [HideInInspector]
    public bool m_IsProverkaBomba;

    /// <summary>
    /// Time base for the bomb's growing spin and its 8-second timer.
    /// </summary>
    [HideInInspector]
    public float m_TimeStartBomb;
    public Light m_Light;

    // Use this for initialization
    void Start()
    {
        m_rb3d = GetComponent<Rigidbody>();
        m_YetFind = false;
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Drag is the square root of speed above 2 and zero otherwise. For example, a speed of 4 gives
    /// drag 2.
    /// </summary>
    private void SetDrag()
    {
        if (m_rb3d.velocity.magnitude > m_MinSpeed)
        {
            m_rb3d.drag = Mathf.Sqrt(m_rb3d.velocity.magnitude);
        }
        else
        {
            m_rb3d.drag = 0f;
        }
    }
    void FixedUpdate()
    {
        if (!m_IsGol)
        {
            SetDrag();
            SetForce();
        }
        else
        {
            SetForceGol();
        }
    }

    /// <summary>
    /// The per-step spin grows by 4 degrees for each second since m_TimeStartBomb. After 5 s the
    /// bomb turns 25 degrees per call.
    /// </summary>
    private void RotateBomb()
    {
        if (m_Type != "bomba1") return;
        if (!gameObject.activeSelf) return;
        float angle = 5f + 4f * (Time.time - m_TimeStartBomb);
        transform.Rotate(new Vector3(0f, angle, 0f), Space.Self);
    }
    /// <summary>
    /// After 8 s the bomb hides itself, spawns prefab 5 one unit above it, adds 5 to the round
    /// score, refreshes its text and calls m_Bubble.Play.
    /// </summary>
    private void DeathBomb()
    {
        if (m_Type != "bomba1") return;
        if (!gameObject.activeSelf) return;
        if ((Time.time - m_TimeStartBomb) > 8f)
        {
            gameObject.SetActive(false);
            Instantiate(m_GameManager.m_PrefabOchky[5], gameObject.transform.position + Vector3.up * 1f, new Quaternion(0f, 180f, 0f, 0f));
            m_GameManager.m_CurrentRound += 5;
            m_GameManager.m_TextCurrentRound.text = m_GameManager.m_CurrentRound.ToString();
            m_GameManager.m_Bubble.Play();

        }
    }
    /// <summary>
    /// Runs once per setting of m_IsProverkaBomba. It starts a bomb chain from every active,
    /// unmarked bubble within 1.4 of the bomb, whatever its type.
    /// </summary>
    private void Bomba1()
    {
        if (m_Type != "bomba1") return;
        if (!m_IsProverkaBomba) return;
        m_IsProverkaBomba = false;
        TargetObject[] bubbles = m_GameManager.m_TargetObject;
        foreach (TargetObject targetObject in bubbles)
        {
            // The loop stops at the first null entry, so bubbles stored after it are never
            // checked.
            if (targetObject == null) break;
            if (targetObject.gameObject.activeSelf == false) continue;
            if (targetObject.m_YetFindBomba == true) continue;
            if (Vector3.Distance(this.transform.position, targetObject.gameObject.transform.position) > m_RadiusDestroy) continue;
            targetObject.FindAndDestroyBomba(0, this.gameObject);
        }
    }

    /// <summary>
    /// Applies only when slow. pushZ = |x| - 2.5, so x = 1 gives -1.5 (toward -Z) and x = 4 gives
    /// +1.5, both scaled by m_KoeffForce.
    /// </summary>
    private void SetForce()
    {
        if (m_rb3d.velocity.magnitude > m_MinSpeed) return;
        float pushZ = Mathf.Abs(this.transform.position.x) - 2.5f;
        Vector3 force = new Vector3(0f, 0f, pushZ) * m_GameManager.m_KoeffForce;
        m_rb3d.AddForce(force, ForceMode.Force);
    }

    private void SetForceGol()
    {
        Vector3 force = new Vector3(0f, 0f, -10f);
        m_rb3d.AddForce(force, ForceMode.Force);
    }

    /// <summary>
    /// The period timer lives on the GameManager, so the first bubble to call this after
    /// m_DeltaPeriod restarts the period for all bubbles. That bubble gets a random horizontal
    /// velocity at 1.1 times m_MaxVelocity.
    /// </summary>
    private void Moving()
    {
        if ((Time.time - m_GameManager.m_TimePeriodStart) < m_GameManager.m_DeltaPeriod) return;

        m_GameManager.m_TimePeriodStart = Time.time;
        Vector2 randVel = Random.insideUnitCircle;
        Vector3 currentVelocity = new Vector3(randVel.x, 0f, randVel.y).normalized * m_GameManager.m_MaxVelocity * 1.1f;
        m_rb3d.velocity = currentVelocity;
    }

    /// <summary>
    /// A bubble counts as a magnet only at speeds of 2 or less.
    /// </summary>
    private void SetMagnite()
    {
        if (m_rb3d.velocity.magnitude > m_MinSpeed)
        {
            m_IsMagnite = false;
        }
        else
        {
            m_IsMagnite = true;
        }
    }



    void OnCollisionEnter(Collision collision)
    {
    }

    private void ForceMagnite()
    {
        if (!m_IsMagnite) return;
        // The overlap sphere can return this bubble's own collider as well as its neighbours'.
        Collider[] colliders = Physics.OverlapSphere(this.transform.position, m_RadiusMagnite);

        if (colliders.Length > 0)
        {
            foreach (Collider collider in colliders)
            {
                // Взаимодействие с объектами
                TargetObject targetObject = collider.GetComponentInParent<TargetObject>();
                // These checks return rather than skip, so the first collider without a magnetic
                // TargetObject ends the whole scan.
                if (!targetObject) return;
                if (!targetObject.m_IsMagnite) return;
                Vector3 direction = ((this.transform.position) - (targetObject.transform.position)).normalized;
                direction = direction * 10f;
                targetObject.GetComponent<Rigidbody2D>().AddForce(direction, ForceMode2D.Force);
                Debug.Log("Идет применение силы");
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
    }

    private void OnMouseDown()
    {
    }

    private void OnMouseOver()
    {
        if (m_Type == "bomba1") return;
        // Fires only while the left button is held as the pointer is over the bubble.
        if (!Input.GetMouseButton(0)) return;
        if (m_GameManager.m_IsOver) return;

        // проверим можно ли нам или мы уже подсчитали все очки
        m_GameManager.m_IsOver = true;
        FindAndDestroy(0);
    }

    private void OnMouseExit()
    {
    }

    /// <summary>
    /// Flood fill over touching bubbles of the same type. i == 0 starts a new search, clears every
    /// m_YetFind in the set it searches and sets the count to 1. Each bubble reached adds one.
    /// </summary>
    public void FindAndDestroy(int i)
    {
        // переберем все обьекты на счету
        TargetObject[] bubbles = m_GameManager.m_TargetObject;
        // Mode 3 searches the second bubble array instead of the first.
        if (m_GameManager.m_ModePlay == 3) bubbles = m_GameManager.m_TargetObject2;
        if (i == 0)
        {
            // The count starts at 1 for the bubble that began the search. For a line A–B–C of
            // same-type bubbles each within 1.4 of the next, the count reaches 3.
            m_GameManager.m_CountBubble = 1;
            for (int j = 0; j < bubbles.Length; j++)
            {
                if (bubbles[j])
                {
                    bubbles[j].m_YetFind = false;
                }
            }
        }
        else
        {
            m_GameManager.m_CountBubble++;
        }
        // The bubble is marked before recursing, so neighbours do not search back into it.
        m_YetFind = true;
        foreach (TargetObject targetObject in bubbles)
        {
            if (targetObject == null)
            {
                // Stops at the first null entry; later entries in the array are not visited.
                break;
            }

            // Ошибка - объект не активный

            if (targetObject.gameObject.activeSelf == false)
            {
                continue;
            }
            if (targetObject == this)
            {
                continue;
            }
            // пропустим, если это не тот цвет
            if (targetObject.m_Type != m_Type)
            {
                continue;
            }
            // пропустим, если мы его уже нашли, то есть расширяем границы и нам не надо опять сравнивать его рядом
            if (targetObject.m_YetFind == true)
            {
                continue;
            }
            // Проверим ближе m_RadiusDestroy уже мяча
            if (Vector3.Distance(this.transform.position, targetObject.gameObject.transform.position) > m_RadiusDestroy)
            {
                continue;
            }
            targetObject.FindAndDestroy(1);

        }
    }
    /// <summary>
    /// Spreads m_YetFindBomba and the bomb reference through touching bubbles of the same type. It
    /// always uses m_TargetObject whatever the mode, and has no reset step.
    /// </summary>
    public void FindAndDestroyBomba(int i, GameObject go)
    {
        m_YetFindBomba = true;
        m_YetBombaGameObject = go;
        TargetObject[] bubbles = m_GameManager.m_TargetObject;
        foreach (TargetObject targetObject in bubbles)
        {
            if (targetObject == null)
            {
                break;
            }

            // Ошибка - объект не активный

            if (targetObject.gameObject.activeSelf == false)
            {
                continue;
            }
            if (targetObject == this)
            {
                continue;
            }
            if (targetObject.m_Type != m_Type)
            {
                continue;
            }

            if (targetObject.m_YetFindBomba == true)
            {
                continue;
            }

            // Проверим ближе m_RadiusDestroy уже мяча
            if (Vector3.Distance(this.transform.position, targetObject.gameObject.transform.position) > m_RadiusDestroy)
            {
                continue;
            }
            targetObject.FindAndDestroyBomba(1, go);

        }
    }
}
