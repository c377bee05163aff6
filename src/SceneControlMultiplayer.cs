/*
 * Runs a two-player memory round on a fixed grid of 6 columns by 5 rows, holding 15 pairs. Start
 * deals shuffled ids like the single-player controller, then takes the first two objects tagged
 * ClonedCharacter as the players. CardMultiplayer clicks feed CardRevealed; CheckedMatch credits
 * the current player on a match and passes the turn on a miss. Update lights the current player's
 * lamp and counts down, and AllMatchesMade compares scores once all pairs are found. isMatchOver
 * halts Update after either ending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneControlMultiplayer : MonoBehaviour
{
    /// <summary>
    /// 5 rows × 6 columns = 30 cells, matching the 30 ids below, so images needs at least 15
    /// sprites (ids 0–14).
    /// </summary>
    private const int griRows = 5;
    private const int griCols = 6;
    private const float offsetX = 2f;
    private const float offsetY = 1.8f;
    [Header("Time Settings")]
    [SerializeField] private Text contador;
    [SerializeField] private float time;

    [Header("Card Settings"), Tooltip("A reference to an instance of a card")]
    [SerializeField] private CardMultiplayer originalCard;
    [Tooltip("All the images that will be turned into cards. The amount of cards also indicates the necessary points to win")]
    [SerializeField] private Sprite[] images;
    /// <summary>
    /// Index 0 is player one and index 1 is player two; scores needs a Text at each index.
    /// </summary>
    private int[] playerScores = new int[2];
    [Header("Score Settings")]
    [SerializeField] private Text[] scores;
    private CardMultiplayer _firstRevealed;
    private CardMultiplayer _secondRevealed;

    [Header("Player 1")]
    [Tooltip("Light that will turn on if it is the player 1's turn"), SerializeField] private GameObject light1;
    [SerializeField] private Animator player1Animator;
    [SerializeField] private GameObject player1Object;

    [Header("Player 2")]
    [Tooltip("Light that will turn on if it is the player 2's turn"), SerializeField] private GameObject light2;
    [SerializeField] private Animator player2Animator;
    [SerializeField] private GameObject player2Object;

    [Header("Audio Settings")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioSource wrong;
    [SerializeField] private int m_currentPlayer;
    private int matchesMade;
    private bool isClicked;
    private bool isMatchOver;

    internal bool hasTwoCards;

    /// <summary>
    /// Zero-based. The setter turns any value above 1 into 0, so CurrentPlayer++ alternates 0, 1,
    /// 0.
    /// </summary>
    public int CurrentPlayer
    {
        get { return m_currentPlayer; }
        set
        {
            if (value > 1)
                m_currentPlayer = 0;
            else
                m_currentPlayer = value;
        }
    }

    public void Start()
    {
        isMatchOver = false;
        Vector3 originalPos = originalCard.transform.position;
        // Ids 0–14, each appearing twice.
        int[] numbers = { 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13, 14, 14 };
        numbers = ShuffleArray(numbers);
        for (int i = 0; i < griCols; i++)
        {
            for (int j = 0; j < griRows; j++)
            {
                CardMultiplayer card;
                if (i == 0 && j == 0)
                {
                    card = originalCard;
                }
                else
                {
                    card = Instantiate(originalCard);
                }

                int index = j * griCols + i;
                int id = numbers[index];
                card.ChangeSprite(id, images[id]);

                float posX = (offsetX * i) + originalPos.x;
                float posY = (offsetY * j) + originalPos.y;

                card.transform.position = new Vector3(posX, posY, originalPos.z);
            }
        }
        // Needs at least two tagged objects, or indexing throws; these calls replace any player
        // objects and animators set in the Inspector.
        GameObject[] clonedPlayers = GameObject.FindGameObjectsWithTag("ClonedCharacter");
        player1Object = clonedPlayers[0];
        player2Object = clonedPlayers[1];
        player1Animator = player1Object.GetComponent<Animator>();
        player2Animator = player2Object.GetComponent<Animator>();
        contador.text = "Tiempo: " + time.ToString();
        time -= Time.deltaTime;
        // This controller is not a SceneControl, so UIManager's reference to one is cleared.
        UIManager.instance.sceneControl = null;
        UIManager.instance.PrepareBeforeStart();
        // Player one starts every round.
        m_currentPlayer = 0;
    }

    /// <summary>
    /// Works on a copy, swapping each position with a random position at or after it.
    /// </summary>
    int[] ShuffleArray(int[] numbers)
    {
        int[] newArray = numbers.Clone() as int[];
        for (int i = 0; i < newArray.Length; i++)
        {
            int tmp = newArray[i];
            int r = Random.Range(i, newArray.Length);
            newArray[i] = newArray[r];
            newArray[r] = tmp;
        }
        return newArray;
    }

    public bool CanReveal
    {
        get { return _secondRevealed == null && _firstRevealed != null; }
    }

    public void CardRevealed(CardMultiplayer card)
    {
        if (_firstRevealed == null)
        {

            _firstRevealed = card;
        }
        else
        {
            _secondRevealed = card;
            hasTwoCards = true;
            StartCoroutine(CheckedMatch());
        }
    }

    /// <summary>
    /// After a match, the same player keeps the turn. After a miss, the covers return after half a
    /// second and the turn passes.
    /// </summary>
    IEnumerator CheckedMatch()
    {
        if (_firstRevealed.id == _secondRevealed.id)
        {
            // Example: player two (index 1) matches with 3 points, so playerScores[1] becomes 4
            // and the text reads Jugador2: 4.
            playerScores[CurrentPlayer]++;
            scores[CurrentPlayer].text = "Jugador" + (CurrentPlayer + 1).ToString() + ": " + playerScores[CurrentPlayer].ToString();
            matchesMade++;
            audioSource.Play();
            if (CurrentPlayer == 0)
            {
                Debug.Log("Punto para jugador 1");
                player1Animator.SetTrigger("Scored");
            }
            else if (CurrentPlayer == 1)
            {
                Debug.Log("Punto para jugador 2");
                player2Animator.SetTrigger("Scored");
            }
        }
        else
        {
            yield return new WaitForSeconds(.5f);
            _firstRevealed?.Unreveal();
            _secondRevealed?.Unreveal();
            // The wrapping setter returns the turn to player one after player two.
            CurrentPlayer++;
            wrong.Play();
        }
        _firstRevealed = null;
        _secondRevealed = null;
        hasTwoCards = false;
        // 15 matches means the whole board is cleared.
        if (matchesMade == 15)
        {
            Debug.Log("¡Todos los pares se han encontrado!");
            AllMatchesMade();
        }
    }
    private void AllMatchesMade()
    {
        int player1Score = playerScores[0];
        int player2Score = playerScores[1];

        // Equal scores give a Draw.
        if (player1Score > player2Score)
            UIManager.instance.WinMultiplayer(UIStates.Player1Win);
        else if (player2Score > player1Score)
            UIManager.instance.WinMultiplayer(UIStates.Player2Win);
        else
            UIManager.instance.WinMultiplayer(UIStates.Draw);

        isMatchOver = true;
    }
    public void prepare()
    {
        // Resets the countdown to 60 seconds and the normal time scale.
        time = 60;
        Time.timeScale = 1;
        UIManager.instance.PrepareBeforeStart();
    }
    public void VolveraJugar()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        time -= Time.deltaTime;
    }

    public void Pausa()
    {
        Time.timeScale = 0;
        time += Time.deltaTime;
        // Also tells UIManager to show its pause state, unlike the single-player Pausa.
        UIManager.instance.PauseGame();
    }

    public void OnButtonClick()
    {
        if (!isClicked)
        {
            isClicked = true;
            Reanudar();
        }
    }
    public void Reanudar()
    {
        Time.timeScale = 1;
        time -= Time.deltaTime;
        UIManager.instance.ContinueGame();
    }

    private void Update()
    {
        // After a win or a loss the timer and turn lights stop updating.
        if (isMatchOver)
            return;

        // Runs before the countdown, so the lamps follow a turn change within one frame.
        CheckCurrentPlayer();

        time -= Time.deltaTime;
        contador.text = "Tiempo " + time.ToString("f0");

        if (time <= 35)
        {
            contador.color = Color.red;
        }
        // Ends at zero or below, and clears any pending pair before reporting the loss.
        if (time <= 0)
        {
            contador.text = "0";
            _firstRevealed = null;
            _secondRevealed = null;
            UIManager.instance.LoseAnyMode();
            // Stops the timer, so the loss fires once.
            isMatchOver = true;
        }
    }
    /// <summary>
    /// At most one lamp is on, since CurrentPlayer holds a single value.
    /// </summary>
    public void CheckCurrentPlayer()
    {
        light1.SetActive(CurrentPlayer == 0);
        light2.SetActive(CurrentPlayer == 1);
    }
}
