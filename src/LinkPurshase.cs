using UnityEngine;
using UnityEngine.Purchasing;
public class LinkPurshase : MonoBehaviour
{
    public GameManager m_GameManager;

    private void Start()
    {
        PurshaseManager.OnPurchaseNonConsumable += PurshaseManager_OnPurchaseNonConsumable;
        PurshaseManager.OnPurchaseConsumable += PurshaseManager_OnPurchaseConsumable;
    }

    void PurshaseManager_OnPurchaseConsumable(PurchaseEventArgs args)
    {
        Debug.Log("Мы купили товар " + args.purchasedProduct.definition.id);
        // сообщение о том, что мы купили товар с таким ID
    }

    /// <summary>
    /// Any non-consumable purchase turns ads off. If the arcade pay canvas was open, play starts
    /// straight away.
    /// </summary>
    private void PurshaseManager_OnPurchaseNonConsumable(PurchaseEventArgs args)
    {
        m_GameManager.m_NonReclama = true;
        m_GameManager.m_ButtonPay.SetActive(false);
        Debug.Log("Мы купили товар " + args.purchasedProduct.definition.id);
        if (m_GameManager.m_CanvasPayArcada.activeSelf)
        {
            m_GameManager.m_CanvasPayArcada.SetActive(false);
            m_GameManager.StartPlay();
        }
        // сообщение о том, что мы купили товар с таким ID
    }

}
