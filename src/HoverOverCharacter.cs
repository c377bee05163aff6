/*
 * Turns a highlight object on while the pointer is over this UI element and off when it leaves,
 * through EventSystem pointer callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverOverCharacter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private GameObject m_hoverSprite;
    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        m_hoverSprite.SetActive(true);
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        m_hoverSprite.SetActive(false);
    }
}
