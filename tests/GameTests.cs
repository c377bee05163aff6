/*
 * Plays the game's scenes through the static Engine harness as a player would, one test per job of
 * the game. Each test starts from a reset engine with the scenes registered. It then loads a scene
 * and acts on it by pressing buttons, clicking cards, moving the pointer or holding input. Each
 * action steps at least one 1/60 s frame so the scene reacts before the asserts read back named
 * objects, texts, sprites and PlayerPrefs. PlayLevel, PlayMatch and ClearBoard build on Load,
 * Press and Click to reach a level, a match or a won board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game, played through the start's scenes as a player would.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // xUnit builds a new instance for every Fact, so this wipes the static state the previous
        // test left behind; the scenes are registered again only after the reset.
        Engine.Reset();
        Scenes.Register();
    }

    static void Run(float seconds = 0)
    {
        // The do-while always steps at least one frame, so Run() with no argument advances exactly
        // one frame. Run(.6f) keeps stepping until the remaining time reaches zero, which is about
        // 36 frames.
        do Engine.Frame(1 / 60f); while ((seconds -= 1 / 60f) > 0);
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // The extra frame lets the newly loaded scene's objects start before anything reads them.
        Run();
    }

    static void Press(string name, string method, string argument = null)
    {
        Engine.Press(name, method, argument);
        Run();
    }

    static void Click(Component card)
    {
        // The card is clicked at its world x and y, so the click lands on whatever the engine
        // finds at that point.
        Engine.Click(card.transform.position.x, card.transform.position.y);
        Run();
    }

    static GameObject Shown(string name) => GameObject.Find(name);
    static string Text(string name) => Shown(name).GetComponent<Text>().text;
    /// <summary>
    /// A card counts as face down while an active object named "Carta" is parented to it.
    /// </summary>
    static bool Covered(Component card) => Engine.Active.Any(g => g.name == "Carta" && g.transform.parent == card.transform);
    static List<T> All<T>() => Engine.Active.Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
    /// <summary>
    /// Cards sharing an id form one pair, so each inner list holds the cards that match each other.
    /// </summary>
    static List<List<Card>> Pairs() => All<Card>().GroupBy(c => c.id).Select(p => p.ToList()).ToList();

    static void PlayLevel(string scene)
    {
        Load("Seleccion");
        // Character 0 is chosen first, so every level starts with a selection saved.
        Press("CharacterSelection", "SelectCharacter", "0");
        Load(scene);
    }

    static void ClearBoard()
    {
        // The pairs are gathered once before clicking. Only pairs with both cards still covered
        // are clicked, which skips pairs already matched and turns each remaining pair over in
        // sequence so it matches.
        foreach (var pair in Pairs().Where(p => p.All(Covered)))
            pair.ForEach(Click);
    }

    [Fact]
    public void LevelKeepsMatchesTurnsBackMissesAndShowsItsWinScreen()
    {
        PlayLevel("Nivel1");
        var pairs = Pairs();
        Assert.Equal(10, pairs.Count);
        Click(pairs[0][0]);
        // Clicking the same card again must not count as its own match, so the score text stays
        // unset.
        Click(pairs[0][0]);
        Assert.Null(Text("Pares"));
        Click(pairs[0][1]);
        Assert.Equal("Pares: : 1", Text("Pares"));

        Click(pairs[1][0]);
        // The third click comes while two mismatched cards are still face up, so it is ignored.
        // The two misses only turn back after the 0.6 s run below, and the matched pair stays face
        // up.
        Click(pairs[2][0]);
        Click(pairs[3][0]);
        Assert.False(Covered(pairs[1][0]) || Covered(pairs[2][0]));
        Assert.True(Covered(pairs[3][0]));
        Run(.6f);
        Assert.True(Covered(pairs[1][0]) && Covered(pairs[2][0]));
        Assert.False(Covered(pairs[0][0]) || Covered(pairs[0][1]));
        Assert.Null(Shown("Level1"));

        ClearBoard();
        // Ten pairs on Nivel1 means clearing the board yields a score of 10, and only then does
        // the Level1 win screen appear.
        Assert.Equal("Pares: : 10", Text("Pares"));
        Assert.NotNull(Shown("Level1"));
        Assert.Equal(10, UIManager.instance.cardLimit);
    }

    [Fact]
    public void ClearingNivel3UnlocksTheGalleryButton()
    {
        Load("Menu");
        Assert.Null(Shown("Galeria"));
        PlayLevel("Nivel3");
        ClearBoard();
        Assert.NotNull(Shown("Level3"));
        Load("Menu");
        Assert.NotNull(Shown("Galeria"));
    }

    [Fact]
    public void LevelTurnsRedThenIsLostWhenTimeRunsOut()
    {
        PlayLevel("PartidaRapida");
        // The clock is not yet red at 4 s but is red by 6 s. The further 35 s runs it out, which
        // brings up the Lose screen.
        Run(4);
        Assert.NotEqual(Color.red, Shown("Tiempo").GetComponent<Text>().color);
        Run(2);
        Assert.Equal(Color.red, Shown("Tiempo").GetComponent<Text>().color);
        Assert.Null(Shown("Lose"));
        Run(35);
        Assert.NotNull(Shown("Lose"));
    }

    [Fact]
    public void PausedLevelTimerStandsUntilItContinues()
    {
        PlayLevel("Nivel1");
        var control = Shown("SceneControl").GetComponent<SceneControl>();
        Press("UIManager", "PauseGame");
        // The clock must stay at this value for the whole paused span.
        float paused = control.time;
        Run(2);
        Assert.Equal(paused, control.time);
        Assert.NotNull(Shown("Pause"));
        Press("UIManager", "ContinueGame");
        Run(1);
        // After continuing, one second of frames lowers the time by about one, so the clock counts
        // down again.
        Assert.InRange(control.time, paused - 1.1f, paused - 0.9f);
        Assert.Null(Shown("Pause"));
    }

    static void PlayMatch()
    {
        Load("SeleccionMultijugador");
        Press("CharacterSelection", "SelectCharacter", "0");
        Press("CharacterSelection", "SelectCharacter", "1");
        Load("Multijugador");
    }

    [Fact]
    public void MatchKeepsTheTurnOnAMatchPassesItOnAMissAndTheHigherScoreWins()
    {
        PlayMatch();
        var pairs = All<CardMultiplayer>().GroupBy(c => c.id).Select(p => p.ToList()).ToList();
        Assert.NotNull(Shown("Luz1"));
        // Player 1 matches the first pair, scores 1 and keeps the turn light Luz1.
        pairs[0].ForEach(Click);
        Assert.Equal("Jugador1: 1", Text("Puntos1"));
        Assert.NotNull(Shown("Luz1"));
        Click(pairs[1][0]);
        // Two different ids are a miss, so after the cards turn back the turn passes to player 2.
        Click(pairs[2][0]);
        Run(.6f);
        Assert.Null(Shown("Luz1"));
        Assert.NotNull(Shown("Luz2"));
        foreach (var pair in pairs.Skip(1))
            pair.ForEach(Click);
        // Player 2 then matches every remaining pair; 14 points against 1 makes player 2 the
        // winner.
        Assert.Equal("Jugador2: 14", Text("Puntos2"));
        Assert.NotNull(Shown("Player2Win"));
        Assert.Null(Shown("Player1Win"));
    }

    [Fact]
    public void CharacterChoiceIsSpawnedSavedAndRestored()
    {
        Load("Seleccion");
        Press("CharacterSelection", "SelectCharacter", "2");
        // A second choice replaces the first, so one clone remains. Index 1 spawns Personaje2 at
        // Posicion2.
        Press("CharacterSelection", "SelectCharacter", "1");
        var chosen = Assert.Single(GameObject.FindGameObjectsWithTag("ClonedCharacter"));
        Assert.Equal("Personaje2(Clone)", chosen.name);
        Assert.Equal(Shown("Posicion2").transform.position, chosen.transform.position);
        Load("Seleccion");
        // Reloading the selection scene spawns the saved choice again.
        Assert.Equal("Personaje2(Clone)", Assert.Single(GameObject.FindGameObjectsWithTag("ClonedCharacter")).name);
    }

    [Fact]
    public void MultiplayerChoicesAlternateAndTheDebugButtonsReplaceThem()
    {
        Load("SeleccionMultijugador");
        Press("CharacterSelection", "SelectCharacter", "3");
        Press("CharacterSelection", "SelectCharacter", "2");
        // Presses alternate between the players: the first press sets player 1's choice and the
        // second sets player 2's.
        Assert.Equal(3, PlayerPrefs.GetInt("Player1SelectedCharacter"));
        Assert.Equal(2, PlayerPrefs.GetInt("Player2SelectedCharacter"));
        var players = GameObject.FindGameObjectsWithTag("ClonedCharacter");
        // The second clone found sits two units below the marker of the character it shows.
        Assert.Equal(Shown("Posicion3").transform.position - new Vector3(0, 2, 0), players[1].transform.position);

        Press("CharacterSelection", "DebugCharPositions");
        // The debug button replaces both clones with Personaje1.
        Assert.Equal(new[] { "Personaje1(Clone)", "Personaje1(Clone)" }, GameObject.FindGameObjectsWithTag("ClonedCharacter").Select(g => g.name));
        Press("CharacterSelection", "DeleteInstance");
        Assert.Empty(GameObject.FindGameObjectsWithTag("ClonedCharacter"));
        Press("CharacterSelection", "SelectCharacter", "1");
        Press("CharacterSelection", "SelectCharacter", "1");
        // After DeleteInstance, choosing the same index twice still spawns one clone per player.
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("ClonedCharacter").Length);
    }

    [Fact]
    public void PlayerImagesShowTheChosenCharacters()
    {
        PlayMatch();
        Assert.Equal("Personaje1", Shown("Jugador1Imagen").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Personaje2", Shown("Jugador2Imagen").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void GalleryWrapsAtTheWonLevelsPairsAndOffersTheNextLevelBelow30()
    {
        Load("Galeria");
        // The next-level button appears only once a level has been won.
        Assert.Null(Shown("SiguienteNivel"));
        PlayLevel("Nivel1");
        ClearBoard();
        Load("Galeria");
        Assert.NotNull(Shown("SiguienteNivel"));
        var visor = Shown("Visor").GetComponent<Image>();
        Assert.Equal("Imagen1", visor.sprite.name);
        Press("Galeria", "CargarImagenAtras");
        // Stepping back from the first image wraps to the last image unlocked by Nivel1's ten
        // pairs, and stepping forward from it wraps to the first.
        Assert.Equal("Imagen10", visor.sprite.name);
        Press("Galeria", "CargarImagen");
        Assert.Equal("Imagen1", visor.sprite.name);
    }

    [Fact]
    public void SceneChangePlaysTheClosingTransitionFirstAndTheQuickOneDoesNot()
    {
        Load("Menu");
        Press("Escenas", "SetNextSceneName", "Seleccion");
        Press("Escenas", "ChangeScene");
        // The closing animation is triggered before the scene changes. The scene is still Menu
        // after 2.2 s and has become Seleccion by 2.4 s.
        Assert.Equal("Close", Shown("Transicion").GetComponent<Animator>().trigger);
        Run(2.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Run(.2f);
        Assert.Equal("Seleccion", SceneManager.GetActiveScene().name);
        // The quick change loads its scene within the same pressed frame, with no transition.
        Press("Escenas", "Scene_change_quick.LoadScene", "Menu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuickPlayMenuStateIsKeptAcrossScenes()
    {
        Load("Menu");
        Press("SceneChangeHandler", "SetMenuActive", "false");
        Assert.Null(Shown("MenuRapido"));
        Load("Seleccion");
        Load("Menu");
        // The hidden quick-play menu stays hidden after leaving and reloading Menu, so its state
        // outlives the scene.
        Assert.Null(Shown("MenuRapido"));
        Press("SceneChangeHandler", "SetMenuActive", "true");
        Assert.NotNull(Shown("MenuRapido"));
    }

    [Fact]
    public void HoverHighlightsACharacter()
    {
        Load("Seleccion");
        Engine.Pointer("Posicion2", true);
        Assert.NotNull(Shown("Resaltado2"));
        Engine.Pointer("Posicion2", false);
        Assert.Null(Shown("Resaltado2"));
    }

    [Fact]
    public void DebugScreenReportsTouchesAndOneMouseButton()
    {
        Load("Menu");
        // Button 1 is reported as the right mouse button. The held button and the touch count show
        // up after the next frame.
        Engine.Hold(1);
        Engine.Touch(3);
        Run();
        var mouse = Shown("MouseDebug").GetComponent<TMP_Text>();
        var touch = Shown("TouchDebug").GetComponent<TMP_Text>();
        Assert.Equal("The right mouse button is being held down.", mouse.text);
        Assert.Equal("Touching with 3 fingers", touch.text);
        Engine.Hold(2);
        // With buttons 2 and 0 both held, the text names only the left button. Held input lasts
        // one frame, so the following frame reports no clicking and no touching.
        Engine.Hold(0);
        Run();
        Assert.Equal("The left mouse button is being held down.", mouse.text);
        Assert.Equal("No touching detected", touch.text);
        Run();
        Assert.Equal("No clicking detected", mouse.text);
    }

    [Fact]
    public void ParticlesStayOnTheRingWithinItsThickness()
    {
        Load("Menu");
        Run();
        var ring = Shown("Anillo").GetComponent<ParticleSystem>();
        var particles = new ParticleSystem.Particle[ring.particleCount];
        ring.GetParticles(particles);
        Assert.Equal(100, particles.Length);
        // Each of the ring's 100 particles lies within 1.8 to 2.2 of the centre in the x-y plane.
        Assert.All(particles, p => Assert.InRange(Math.Sqrt(p.position.x * p.position.x + p.position.y * p.position.y), 1.8, 2.2));
    }

    [Fact]
    public void SweepButtonStartsItsAnimation()
    {
        Load("Menu");
        Press("Barrido", "StartAnimation");
        // The Barrido button's StartAnimation press sets its Animator trigger to "Start".
        Assert.Equal("Start", Shown("Barrido").GetComponent<Animator>().trigger);
    }
}
