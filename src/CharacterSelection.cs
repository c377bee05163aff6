/*
 * Spawns the chosen character prefab for one or two players and keeps each choice in PlayerPrefs.
 * Awake restores saved choices, and SelectCharacter replaces the current player's instance, then
 * alternates turns in multiplayer. SetCharacter reads currentPlayer to decide whether to apply
 * player two's vertical offset, so callers switch currentPlayer to 2 around player-two spawns. The
 * GameObject at charReferencePositions[0] serves as a placeholder that is never destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterSelection : MonoBehaviour
{
    [Header("Player 1 Settings"), Tooltip("The GameObject that represents the character player 1 has selected")]
    public GameObject player1SelectedCharacter;
    [Header("Player 2 Settings"), Tooltip("The GameObject that represents the character player 2 has selected")]
    public GameObject player2SelectedCharacter;
    [SerializeField] private float player2Offset = 0;
    [Header("General References"), SerializeField] private Transform m_instanceParent;
    [Tooltip("The list of character objects to choose from")]
    public List<GameObject> characterOptions;
    [Tooltip("The list of the characters' positions. They must be in the same order as the CharacterOptions")]
    public Transform[] charReferencePositions;
    [Tooltip("An ID of each possible character. This variable is used to work alongside the Debug buttons. When that button is clicked on it will use this number to choose from all the characters")]
    [Range(0, 3), SerializeField] private int currentRef;
    [SerializeField] private bool isMultiplayer = false;
    private int currentPlayer = 1;
    private void Awake() {
        player1SelectedCharacter.SetActive(false);
        // The default of -1 means nothing was saved, so the slot keeps its deactivated scene
        // object.
        int checker1 = PlayerPrefs.GetInt("Player1SelectedCharacter",-1);
        if(checker1!=-1){
            SetCharacter(ref player1SelectedCharacter, checker1);
        }

        // With no player-two slot assigned, setup ends after player one.
        if (!player2SelectedCharacter)
            return;
        player2SelectedCharacter.SetActive(false);

        // Temporarily player two so that SetCharacter applies player2Offset, then it is restored
        // to 1.
        currentPlayer = 2;
        int checker2 = PlayerPrefs.GetInt("Player2SelectedCharacter",-1);
        if(checker2!=-1){
            SetCharacter(ref player2SelectedCharacter,checker2);
        }
        currentPlayer = 1;
    }

    public void SelectCharacter(int characterIndex)
    {
        if (currentPlayer == 1)
        {
            // DeleteInstance leaves the placeholder at charReferencePositions[0] in the slot, so
            // that object is skipped when destroying.
            if (player1SelectedCharacter && player1SelectedCharacter != charReferencePositions[0].gameObject)
                Destroy(player1SelectedCharacter);
            SetCharacter(ref player1SelectedCharacter, characterIndex);
            PlayerPrefs.SetInt("Player1SelectedCharacter",characterIndex);
        }
        else if (currentPlayer == 2 && player2SelectedCharacter)
        {
            if (player2SelectedCharacter && player2SelectedCharacter != charReferencePositions[0].gameObject)
                Destroy(player2SelectedCharacter);
            SetCharacter(ref player2SelectedCharacter, characterIndex);
            PlayerPrefs.SetInt("Player2SelectedCharacter", characterIndex);
        }
            // Only multiplayer moves from 1 to 2; from 2, or in single-player, it goes back to 1.
            // Example in multiplayer: player one picks, which makes it 2; player two picks, which
            // makes it 1.
            currentPlayer = currentPlayer == 1 && isMultiplayer ? 2 : 1;
    }

    public void SetCharacter(ref GameObject playerReference, int characterIndex)
    {
        // The same index selects both the prefab and its position, so both collections must share
        // order and length.
        playerReference = Instantiate(characterOptions[characterIndex], charReferencePositions[characterIndex].position, Quaternion.identity);
        playerReference.SetActive(true);
        playerReference.transform.SetParent(m_instanceParent, true);
        // SetParent with true keeps world scale by changing localScale, so the prefab's own
        // RectTransform scale is copied back afterwards. A prefab without a RectTransform throws
        // here.
        playerReference.transform.localScale = characterOptions[characterIndex].GetComponent<RectTransform>().localScale;
        // Player two's copy is lowered by player2Offset world units, so the two characters don't
        // overlap.
        if (currentPlayer == 2)
            playerReference.transform.position -= new Vector3(0, player2Offset, 0);
    }

    /// <summary>
    /// Respawns the characters at currentRef (0–3) with DestroyImmediate, so it can run outside
    /// play mode.
    /// </summary>
    public void DebugCharPositions()
    {
        if (player1SelectedCharacter && player1SelectedCharacter != charReferencePositions[0].gameObject)
            DestroyImmediate(player1SelectedCharacter);
        SetCharacter(ref player1SelectedCharacter, currentRef);

        if (!isMultiplayer)
            return;

        if (player2SelectedCharacter && player2SelectedCharacter != charReferencePositions[0].gameObject)
            DestroyImmediate(player2SelectedCharacter);

        currentPlayer = 2;
        SetCharacter(ref player2SelectedCharacter, currentRef);
        currentPlayer = 1;
    }

    /// <summary>
    /// Clears the spawned characters and points both slots back at the placeholder object.
    /// </summary>
    public void DeleteInstance()
    {
        if (player1SelectedCharacter && player1SelectedCharacter != charReferencePositions[0].gameObject)
            DestroyImmediate(player1SelectedCharacter);
        player1SelectedCharacter = charReferencePositions[0].gameObject;

        if (!isMultiplayer )
            return;

        if (player2SelectedCharacter && player2SelectedCharacter != charReferencePositions[0].gameObject)
            DestroyImmediate(player2SelectedCharacter);
        player2SelectedCharacter = charReferencePositions[0].gameObject;
    }
}
