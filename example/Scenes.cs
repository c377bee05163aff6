/*
 * Builds each of the game's scenes in code and registers one builder per scene name with Engine,
 * which runs it when that scene loads. A builder makes objects with Obj, attaches components with
 * Add and fills their fields by name through Set, which uses reflection and assigns only fields
 * that Engine.Serialized accepts. Every builder starts with Common, and the board scenes also call
 * Characters, so they share the UIManager, the scene-change scripts and the character selection.
 * Where one component refers to another, the referenced one is created first and passed in as a
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, built in code as Unity would load them: objects, components and their
/// serialized fields set by name, as the inspector does; the art is blank named sprites.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// In every board scene rows times columns is twice the pairs, e.g. Nivel1 has 4 × 5 = 20 cells
    /// for 10 pairs in 60 seconds, and PartidaRapida has 3 × 4 = 12 cells for 6 pairs.
    /// </summary>
    public static void Register()
    {
        Engine.Register("Menu", Menu);
        Engine.Register("Seleccion", () => { Common(); Characters(false); });
        Engine.Register("SeleccionMultijugador", () => { Common(); Characters(true); });
        Engine.Register("Nivel1", () => Level(10, 4, 5, 60f));
        Engine.Register("Nivel2", () => Level(20, 5, 8, 90f));
        Engine.Register("Nivel3", () => Level(30, 6, 10, 120f));
        Engine.Register("PartidaRapida", () => Level(6, 3, 4, 40f));
        Engine.Register("Multijugador", Multiplayer);
        Engine.Register("Galeria", Gallery);
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps x and y local to the parent; a null parent
    /// gives a root object, and deactivating comes last.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent?.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Fields are assigned after AddComponent; during a scene build Engine defers Awake until the
    /// whole build ends, so Awake sees them.
    /// </summary>
    static T Add<T>(GameObject g, params object[] fields) where T : Component
    {
        var component = g.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    // Pairs of field name and value; as in the inspector, only serialized fields can be set.
    static void Set(Component component, params object[] fields)
    {
        // fields holds name and value pairs, the name at i and its value at i + 1, so its count
        // must be even.
        for (int i = 0; i < fields.Length; i += 2)
        {
            // NonPublic is needed to reach private [SerializeField] fields such as m_hoverSprite;
            // a found field that is neither public nor marked is skipped.
            var field = component.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (Engine.Serialized(field))
                field.SetValue(component, fields[i + 1]);
        }
    }

    /// <summary>
    /// Names number from 1: Sprites("Imagen", 3) gives Imagen1, Imagen2 and Imagen3.
    /// </summary>
    static Sprite[] Sprites(string name, int count) => Enumerable.Range(1, count).Select(i => new Sprite(name + i)).ToArray();
    static Text Text(string name, float x, float y) => Add<Text>(Obj(name, x: x, y: y));
    static AudioSource Audio(string name) => Add<AudioSource>(Obj(name));

    // What every scene holds: UIManager with its state screens and transition, and the scene buttons' "Escenas".
    static void Common()
    {
        var ui = Obj("UIManager");
        // One inactive screen per UIStates name in enum order, so the index UIManager.Show uses
        // for a state finds its screen; on a later load the kept UIManager stays and this new one
        // destroys itself, with its screens, in Awake.
        var screens = Enum.GetNames(typeof(UIStates)).Select(state => Obj(state, ui, active: false)).ToArray();
        Add<UIManager>(ui, "screens", screens, "transition", Add<Animator>(Obj("Transicion", ui)));
        var escenas = Obj("Escenas");
        Add<CambioEscenas>(escenas);
        Add<Scene_change_quick>(escenas);
    }

    static void Menu()
    {
        Common();
        Add<SceneChangeHandler>(Obj("SceneChangeHandler"));
        var rapida = Obj("P_Rapida", y: 2);
        Add<P_Rapida_Hover>(rapida, "menu", Obj("MenuRapido", rapida, y: -1));
        var boton = Obj("BotonGaleria", y: -2);
        Add<GalleryAccessManager>(boton, "galleryButton", Obj("Galeria", boton, active: false));
        var barrido = Obj("Barrido");
        // objectAnimator and particles are assigned directly rather than through Set, on the same
        // object as their script.
        Add<Button_barrido_escena>(barrido).objectAnimator = Add<Animator>(barrido);
        var anillo = Obj("Anillo");
        Add<Particle_ring>(anillo).particles = Add<ParticleSystem>(anillo);
        var debug = Obj("Debug");
        Add<DebugScreen>(debug, "m_mouseDebug", Add<TMP_Text>(Obj("MouseDebug", debug)), "m_touchDebug", Add<TMP_Text>(Obj("TouchDebug", debug)));
    }

    static void Characters(bool multiplayer)
    {
        var selection = Obj("CharacterSelection");
        var options = new List<GameObject>();
        var positions = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Templates: inactive, tagged ClonedCharacter, built with a RectTransform and left at
            // the root, not under Personajes.
            var option = new GameObject("Personaje" + (i + 1), typeof(RectTransform)) { tag = "ClonedCharacter" };
            option.SetActive(false);
            Add<SpriteRenderer>(option).sprite = new Sprite(option.name);
            Add<Animator>(option);
            options.Add(option);
            // Four slots in a row at y 2: x = 3i − 4.5 gives −4.5, −1.5, 1.5 and 4.5.
            var position = Obj("Posicion" + (i + 1), x: 3 * i - 4.5f, y: 2);
            Add<HoverOverCharacter>(position, "m_hoverSprite", Obj("Resaltado" + (i + 1), position, active: false));
            positions[i] = position.transform;
        }
        Add<CharacterSelection>(selection, "characterOptions", options, "charReferencePositions", positions,
            "m_instanceParent", Obj("Personajes").transform, "player1SelectedCharacter", Obj("Jugador1Personaje"));
        // Multiplayer adds the second player's fields to the same CharacterSelection after it is
        // created.
        if (multiplayer)
            Set(selection.GetComponent<CharacterSelection>(), "player2SelectedCharacter", Obj("Jugador2Personaje"), "isMultiplayer", true, "player2Offset", 2f);
    }

    static Image PlayerImage(string name, float x)
    {
        var image = Obj(name, x: x, y: 5);
        image.AddComponent<SpriteRenderer>();
        return image.AddComponent<Image>();
    }

    // The original card, with its cover "Carta" as a child.
    static T Card<T>(Component controller, float x, float y) where T : Component
    {
        // Returns the component T, whose controller and Carta fields point at the scene's
        // controller and the child cover.
        var card = Obj("Card", x: x, y: y);
        card.AddComponent<SpriteRenderer>();
        var carta = Obj("Carta", card);
        Add<SpriteRenderer>(carta).sprite = new Sprite("Reverso");
        return Add<T>(card, "controller", controller, "Carta", carta);
    }

    static void Level(int pairs, int rows, int columns, float time)
    {
        Common();
        Characters(false);
        // The controller is created before Set because Card needs it as the card's controller
        // value.
        var control = Obj("SceneControl").AddComponent<SceneControl>();
        // The original card sits at x = 1 − columns, y = rows − 1: for Nivel1 that is (−4, 3).
        Set(control, "griRows", rows, "griCols", columns, "offsetX", 2f, "offsetY", -2f, "time", time,
            "timerTxt", Text("Tiempo", -4, 7), "score", Text("Pares", 4, 7), "audioSource", Audio("Musica"), "wrong", Audio("Error"),
            "originalCard", Card<Card>(control, 1 - columns, rows - 1), "images", Sprites("Imagen", pairs));
        Add<LoadCharacter>(Obj("LoadCharacter"), "player1Image", PlayerImage("Jugador1Imagen", -8));
    }

    static void Multiplayer()
    {
        Common();
        Characters(true);
        var control = Obj("SceneControlMultiplayer").AddComponent<SceneControlMultiplayer>();
        // A fixed 60 seconds and 15 images, with one score text per player on either side and the
        // original card at (−5, −4).
        Set(control, "contador", Text("Tiempo", 0, 7), "time", 60f, "scores", new[] { Text("Puntos1", -4, 7), Text("Puntos2", 4, 7) },
            "light1", Obj("Luz1", x: -8, y: 4), "light2", Obj("Luz2", x: 8, y: 4), "audioSource", Audio("Musica"), "wrong", Audio("Error"),
            "originalCard", Card<CardMultiplayer>(control, -5, -4), "images", Sprites("Imagen", 15));
        Add<LoadCharacter>(Obj("LoadCharacter"), "player1Image", PlayerImage("Jugador1Imagen", -8), "player2Image", PlayerImage("Jugador2Imagen", 8));
    }

    static void Gallery()
    {
        Common();
        var visor = Obj("Visor");
        visor.AddComponent<Image>();
        Add<Galeria>(Obj("Galeria"), "imagenes", Sprites("Imagen", 30), "cardLimit", 30,
            "visor", visor, "nextLevelButton", Obj("SiguienteNivel", y: -4));
    }
}
