/*
 * A memory card whose click hides its cover object and reports the card to SceneControl, which
 * later calls Unreveal to restore the cover.
 */
using UnityEngine;

public class Card : MonoBehaviour {

    [SerializeField] private SceneControl controller;
    [SerializeField] private GameObject Carta;
    private int _id;

    public void OnMouseDown() {

        if(controller.hasTwoCards){
            return;
        }
        // A hidden cover means the card is already face up, so repeat clicks do nothing.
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
