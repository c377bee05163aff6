/*
 * A two-player memory card that hides its cover on click and reports to SceneControlMultiplayer,
 * which restores the cover through Unreveal on a mismatch.
 */
using UnityEngine;

public class CardMultiplayer : MonoBehaviour {

    [SerializeField] private SceneControlMultiplayer controller;
    [SerializeField] private GameObject Carta;
    /// <summary>
    /// Serialized, but ChangeSprite overwrites it when the board is dealt.
    /// </summary>
    [SerializeField] private int _id;

    public void OnMouseDown() {

        if(controller.hasTwoCards){
            return;
        }
        if(Carta.activeSelf){
            Carta.SetActive(false);
            controller.CardRevealed(this);
        }
    }

    public int id{
        get { return _id; }
    }

    public void ChangeSprite(int id,Sprite image){
        _id = id;
        GetComponent<SpriteRenderer>().sprite = image;
    }

    public void Unreveal() {
        Carta.SetActive(true);
    }
}
