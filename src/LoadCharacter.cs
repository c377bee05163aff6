/*
 * At Start, copies the saved characters' sprites into two display slots, taking the prefab list
 * from a scene object named CharacterSelection.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadCharacter : MonoBehaviour{
    [SerializeField] private Image player1Image;
    [SerializeField] private Image player2Image;    
    private void Start() {
        var CharOptions = GameObject.Find("CharacterSelection").GetComponent<CharacterSelection>().characterOptions;
        if(player1Image){
            // With no saved key, GetInt returns 0, so the first character option is shown.
            var player1GetChar=PlayerPrefs.GetInt("Player1SelectedCharacter");
            player1Image.GetComponent<SpriteRenderer>().sprite=CharOptions[player1GetChar].GetComponent<SpriteRenderer>().sprite;
        }

        // A slot left unassigned is skipped, so single-player scenes need only player1Image.
        if(player2Image){
            var player2GetChar=PlayerPrefs.GetInt("Player2SelectedCharacter");
            player2Image.GetComponent<SpriteRenderer>().sprite=CharOptions[player2GetChar].GetComponent<SpriteRenderer>().sprite;
        }
    }
}
