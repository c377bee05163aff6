/*
 * Runs a single-player memory round. Start builds each image id twice, shuffles the ids, and deals
 * them onto a griCols by griRows grid by cloning originalCard. Card clicks feed CardRevealed,
 * which collects two cards and starts CheckedMatch to score the pair or flip it back; while a pair
 * is checked, hasTwoCards blocks further clicks. Update counts the timer down, and the win and
 * loss screens go through UIManager. The grid must have exactly images.Length × 2 cells, because
 * each cell reads one shuffled id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneControl : MonoBehaviour
{
    [Header("Card Organization"), Tooltip("Amount of rows"), SerializeField]
    private int griRows;
    [Tooltip("Amount of columns"), SerializeField] private int griCols;
    /// <summary>
    /// Multiplied by the column index i, so it sets the horizontal spacing.
    /// </summary>
    [Tooltip("Distance between rows"), SerializeField] private float offsetX;
    /// <summary>
    /// Multiplied by the row index j, so it sets the vertical spacing.
    /// </summary>
    [Tooltip("Distance between columns"), SerializeField] private float offsetY;
    [Header("Time Settings"), Tooltip("Text that displays the time left")]
    public Text timerTxt;
    [Tooltip("The total amount of time the Player will have in this level")]
    public float time;
    [Header("Audio Settings"), Tooltip("Audio in charge of the music"), SerializeField]
    private AudioSource audioSource;
    [Tooltip("Audio when the pair does not match"), SerializeField] private AudioSource wrong;
    [Header("Card Settings"), Tooltip("A reference to an instance of a card"), SerializeField]
    private Card originalCard;
    [Tooltip("All the images that will be turned into cards. The amount of cards also indicates the necessary points to win"), SerializeField]
    private Sprite[] images;
    [Header("Score Settings"), Tooltip("Text that will display the player's score")]
    public Text score;
    private int playerScore;
    private int matchesMade;
    private bool isClicked;
    /// <summary>
    /// Read by Card.OnMouseDown to ignore clicks while a pair is being checked.
    /// </summary>
    internal bool hasTwoCards;
    private bool shouldStopTime;
    private GameObject player1Object;
    private Animator player1Animator;
    private Card _firstRevealed;
    private Card _secondRevealed;

    public void Start()
    {
        hasTwoCards = false;
        shouldStopTime = false;
        matchesMade = 0;
        Vector3 originalPos = originalCard.transform.position;
        // Two entries per image. For example, 3 images give {0,0,1,1,2,2}.
        int[] numbers = new int[images.Length * 2];
        int count = 0;
        int value = 0;

        while (count < numbers.Length)
        {
            numbers[count] = value;
            numbers[count + 1] = value;

            count += 2;
            value++;
        }
        numbers = ShuffleArray(numbers);
        for (int i = 0; i < griCols; i++)
        {
            for (int j = 0; j < griRows; j++)
            {
                Card card;
                // The template itself becomes the first card, so no extra copy is left over.
                if (i == 0 && j == 0)
                {
                    card = originalCard;
                }
                else
                {
                    card = Instantiate(originalCard);
                }

                // Row-major index. For example, with griCols 4, column 1 and row 2 give 2×4+1 = 9.
                int index = j * griCols + i;
                int id = numbers[index];
                card.ChangeSprite(id, images[id]);

                float posX = (offsetX * i) + originalPos.x;
                float posY = (offsetY * j) + originalPos.y;

                card.transform.position = new Vector3(posX, posY, originalPos.z);
            }
        }
        // Needs an object tagged ClonedCharacter in the scene; if none is found, the call to
        // GetComponent throws.
        player1Object = GameObject.FindGameObjectWithTag("ClonedCharacter");
        player1Animator = player1Object.GetComponent<Animator>();
        timerTxt.text = "Tiempo: " + time.ToString();
        // Registers this controller on UIManager before asking it to prepare the start screen.
        UIManager.instance.sceneControl = this;
        UIManager.instance.PrepareBeforeStart();
    }

    /// <summary>
    /// Works on a copy. Each position swaps with a random position at or after it, because
    /// Random.Range with ints excludes its maximum.
    /// </summary>
    private int[] ShuffleArray(int[] numbers)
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

    public bool canReveal
    {
        // True only while exactly one card is face up.
        get { return _secondRevealed == null && _firstRevealed != null; }
    }

    public void CardRevealed(Card card)
    {
        if (_firstRevealed == null)
        {

            _firstRevealed = card;
        }
        else
        {
            _secondRevealed = card;
            // Locks card clicks until CheckedMatch finishes.
            hasTwoCards = true;
            StartCoroutine(CheckedMatch());
        }
    }

    /// <summary>
    /// A matched pair stays uncovered and scores a point. A mismatch waits half a second of scaled
    /// time, then restores both covers.
    /// </summary>
    IEnumerator CheckedMatch()
    {
        if (_firstRevealed.id == _secondRevealed.id)
        {
            playerScore++;
            score.text = "Pares: : " + playerScore.ToString();
            matchesMade++;
            audioSource.Play();
            player1Animator.SetTrigger("Scored");
        }
        else
        {
            yield return new WaitForSeconds(.5f);
            _firstRevealed?.Unreveal();
            _secondRevealed?.Unreveal();
            wrong.Play();
        }
        // Clears the pair and unlocks clicks for the next turn.
        _firstRevealed = null;
        _secondRevealed = null;
        hasTwoCards = false;
        // Wins once every pair is found. Boards with 30 or more images also store GalleryAccess,
        // which GalleryAccessManager reads to show the gallery button.
        if (matchesMade == images.Length)
        {
            AllMatchesMade();
            if(images.Length>=30){
                PlayerPrefs.SetInt("GalleryAccess", 1);
                PlayerPrefs.Save();
            }
        }
    }

    private void AllMatchesMade()
    {
        if (playerScore == images.Length)
        {
            UIStates targetState = UIStates.QuickPlay;

            // Maps the pair count to a level: 10 gives Level1, 20 gives Level2, 30 gives Level3,
            // and any other count stays QuickPlay.
            switch (images.Length)
            {
                case 10:
                    targetState = UIStates.Level1;
                    break;
                case 20:
                    targetState = UIStates.Level2;
                    break;
                case 30:
                    targetState = UIStates.Level3;
                    break;
            }

            UIManager.instance.WinSinglePlayer(targetState);
            // Stops the countdown so a timeout can't follow the win.
            shouldStopTime = true;
        }
    }

    /// <summary>
    /// Unity calls only Awake with a capital A, so this runs only when invoked directly.
    /// </summary>
    public void awake()
    {
        Time.timeScale = 1;
        time -= Time.deltaTime;
        UIManager.instance.PrepareBeforeStart();
    }

    public void VolveraJugar()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        Reanudar();

    }

    public void Pausa()
    {
        // A time scale of 0 makes Time.deltaTime 0, which freezes the countdown and the
        // WaitForSeconds delay.
        Time.timeScale = 0;
        time += Time.deltaTime;
    }

    public void OnButtonClick()
    {
        // isClicked is only ever set, so for this instance only the first call resumes the game.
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
    }

    private void Update()
    {
        if (!shouldStopTime)
        {
            time -= Time.deltaTime;
        }
        // The f0 format rounds the remaining time to whole seconds.
        timerTxt.text = "Tiempo: " + time.ToString("f0");

        // Turns red at 35 seconds or less; nothing here sets it back.
        if (time <= 35)
        {
            timerTxt.color = Color.red;
        }

        // On timeout, clears any pending pair and reports the loss. time is set back to 1 and the
        // countdown stops, so this branch fires only once.
        if (time < 0)
        {
            timerTxt.text = "0";
            _firstRevealed = null;
            _secondRevealed = null;
            UIManager.instance.LoseAnyMode();
            shouldStopTime = true;
            time = 1;
        }
    }
}
