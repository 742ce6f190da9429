// Stand-in for the engine's player, not Unity: the conversation game's scene, built in code.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public partial class Scene
{
    /// <summary>
    /// The action units that FaceMesh's emotion map names, one blend shape each in this order.
    /// </summary>
    private static readonly int[] ACTION_UNITS = new int[] { 1, 2, 4, 5, 6, 7, 9, 10, 11, 12, 15, 17, 20, 23, 24, 25, 26 };

    /// <summary>
    /// Each Set and Add call looks its names up by reflection as fields of the component, so a
    /// renamed field makes GetField return null and the SetValue call on it throw.
    /// </summary>
    public static Scene Game()
    {
        Scene scene = new Scene();
        GameObject game = scene.Make("Game");
        GameObject panel = scene.Make("Menu", game);
        GameObject options = scene.Make("Options", panel);
        Blackboard blackboard = game.AddComponent<Blackboard>();
        Menu menu = game.AddComponent<Menu>();
        OptionsMenu optionsMenu = options.AddComponent<OptionsMenu>();
        // One handler serves all three toggles, because Press turns the rest of the "Scenario"
        // group off and the clicked toggle on before it calls the handler, so the handler can read
        // which one is on.
        System.Action scenario = optionsMenu.OnScenarioButtonClicked;
        // Only Fixed starts on, which makes it the group's default until another scenario toggle
        // is pressed.
        optionsMenu.FixedScenario = scene.Toggle("Fixed", "Fixed", options, "Scenario", scenario, true);
        optionsMenu.BalancedScenario = scene.Toggle("Balanced", "Balanced", options, "Scenario", scenario);
        optionsMenu.RandomScenario = scene.Toggle("Random", "Random", options, "Scenario", scenario);
        // The Get calls can find the label objects because C# evaluates arguments left to right:
        // Button("Left", ...) has already made "Left label" by the time Get<Text>("Left label")
        // runs.
        Set(menu, "menu", panel, "options", options, "optionsMenu", optionsMenu, "titleImage", scene.Make("Title image", panel),
            "titleText", scene.Label("Title", panel), "displayText", scene.Label("Display", panel),
            "leftButton", scene.Button("Left", "", panel, menu.OnClickLeftButton), "leftButtonText", scene.Get<Text>("Left label"),
            "centerButton", scene.Button("Center", "", panel, menu.OnCenterButtonClicked), "centerButtonText", scene.Get<Text>("Center label"),
            "rightButton", scene.Button("Right", "", panel, menu.OnClickRightButton), "rightButtonText", scene.Get<Text>("Right label"));

        // One UIManager is made here and handed to all three faces, so they share the same sliders
        // and dropdown.
        UIManager ui = scene.Controls();
        // The grammar file must sit beside the executable, or ReadAllText throws; one TextAsset is
        // shared by all three ladies.
        TextAsset grammar = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CharacterGrammar.txt")));
        CharacterInterface[] ladies = new CharacterInterface[3];
        string[] names = new string[] { "Fanny", "Jane", "Elizabeth" };
        for (int i = 0; i < ladies.Length; i++)
        {
            GameObject lady = scene.Make(names[i]);
            CharacterUI characterUI = Add<CharacterUI>(lady, "dialogue", scene.Speech(names[i] + " dialogue", lady),
                "utterance", scene.Speech(names[i] + " utterance", lady), "debug", scene.Label(names[i] + " debug", lady));
            // The ladies keep the order of names: index 0 is Fanny, 1 is Jane and 2 is Elizabeth,
            // which is also how the blackboard gets them below.
            ladies[i] = Add<CharacterInterface>(lady, "characterUI", characterUI, "characterImage", scene.Face(names[i] + " face", lady, ui),
                "characterGrammar", grammar);
        }

        GameObject you = scene.Make("Player");
        PlayerInterface player = you.AddComponent<PlayerInterface>();
        // Rows are indexed by DialogueAxis: 0 Character, 1 Proposition, 2 Theme, 3 Bachelor, so
        // the cast (DialogueAxis)axis names each row, as in "Theme buttons".
        string[][] labels = new string[][] { names, new string[] { "Wealth", "Faith", "Ambition" },
            new string[] { "Personal", "Family", "Society" }, new string[] { "William", "Frederick", "Charles" } };
        DialogueButton[] directions = new DialogueButton[labels.Length];
        for (int axis = 0; axis < labels.Length; axis++)
        {
            GameObject row = scene.Make(((DialogueAxis)axis) + " buttons", you);
            directions[axis] = Add<DialogueButton>(row, "player", player, "axis", (DialogueAxis)axis);
            string[] fields = new string[] { "leftButton", "centerButton", "rightButton" };
            for (int b = 0; b < fields.Length; b++)
            {
                // Both values are copied into locals declared inside the loop body, so each lambda
                // captures its own copy; the loop variable b is shared across iterations and would
                // read 3 once the loop ends.
                int position = b;
                DialogueButton direction = directions[axis];
                // The button is named "Ask Jane" but labelled "Jane", and Press matches either. It
                // starts out not interactable, and Press skips such buttons, so it can only be
                // clicked once thinking turns the buttons on.
                Button button = scene.Button("Ask " + labels[axis][b], labels[axis][b], row, () => direction.OnButtonClicked(position), false);
                // The field names are built from the loop's names: "leftButton" pairs with
                // "leftButtonCanvas", so the CanvasGroup sits on the same object as its button.
                Set(direction, fields[b], button, fields[b] + "Canvas", button.gameObject.AddComponent<CanvasGroup>());
            }
        }
        // The player's CharacterUI gets no debug label, unlike each lady's, so that field keeps
        // its default. Match and End also start out not interactable.
        Set(player, "playerUI", Add<CharacterUI>(you, "dialogue", scene.Speech("Player dialogue", you), "utterance", scene.Speech("Player utterance", you)),
            "dialogueButtons", directions, "matchButton", scene.Button("Match", "Match", you, player.OnClickMatch, false),
            "endButton", scene.Button("End", "End", you, player.OnClickEnd, false));

        // The blackboard is wired last, once the player, the ladies and the menu all exist.
        Set(blackboard, "player", player, "fanny", ladies[0], "jane", ladies[1], "elizabeth", ladies[2], "menu", menu,
            "debugText", scene.Label("Debug", game), "inputManager", game.AddComponent<InputManager>(),
            "fadeOutScreen", scene.Make("Fade").AddComponent<CanvasGroup>());
        return scene;
    }

    /// <summary>
    /// A line of text that types itself out and fades, readable in a few seconds.
    /// </summary>
    private AnimatedText Speech(string name, GameObject parent)
    {
        GameObject o = Make(name, parent);
        // Text and CanvasGroup go on the same object, so Changes reports this object's text under
        // its name.
        return Add<AnimatedText>(o, "outputText", o.AddComponent<Text>(), "canvasGroup", o.AddComponent<CanvasGroup>(), "textSpeed", 30f, "fadeOutSpeed", 0.2f);
    }

    /// <summary>
    /// The face meshes' shared sliders and dropdown.
    /// </summary>
    private UIManager Controls()
    {
        GameObject controls = Make("Face controls");
        // All five widgets sit on one object, where GetComponent<Slider> would only ever find the
        // first slider. Passing each instance through Set gives each field its own slider.
        return Add<UIManager>(controls, "FACSSlider", controls.AddComponent<Slider>(), "hSlider", controls.AddComponent<Slider>(),
            "alphaSlider", controls.AddComponent<Slider>(), "betaSlider", controls.AddComponent<Slider>(), "dropDown", controls.AddComponent<Dropdown>());
    }

    /// <summary>
    /// A face on the placeholder mesh, with its background renderer.
    /// </summary>
    private EmotionInterface Face(string name, GameObject parent, UIManager ui)
    {
        GameObject o = Make(name, parent);
        MeshFilter filter = o.AddComponent<MeshFilter>();
        // Each face calls PlaceholderFace again and so gets a mesh of its own.
        filter.mesh = PlaceholderFace();
        // AUMap gets the same array that names the blend shapes "AU1", "AU2" and so on, so entry i
        // of the map and blend shape i line up.
        FaceMesh mesh = Add<FaceMesh>(o, "ui", ui, "mesh", filter, "AUMap", ACTION_UNITS);
        // The background is a child named after the face with " background" added, and Changes
        // reports its renderer's colour.
        return Add<EmotionInterface>(o, "mesh", mesh, "emotionBack", Make(name + " background", o).AddComponent<MeshRenderer>());
    }

    /// <summary>
    /// The face art is missing: a blank placeholder, a flat 3 by 3 grid where each action unit's
    /// blend shape lifts one vertex.
    /// </summary>
    private static Mesh PlaceholderFace()
    {
        Mesh mesh = new Mesh();
        Vector3[] vertices = new Vector3[9];
        for (int i = 0; i < vertices.Length; i++)
        {
            // Vertex i sits at column i % 3 and row i / 3, 0.5 apart: i = 5 gives (1.0, 0.5, 0).
            vertices[i] = new Vector3(i % 3 * 0.5f, i / 3 * 0.5f, 0f);
        }
        mesh.vertices = vertices;
        // These are eight triangles, two for each of the four cells: 0,1,3 and 1,4,3 cover the
        // bottom-left cell.
        mesh.triangles = new int[] { 0, 1, 3, 1, 4, 3, 1, 2, 4, 2, 5, 4, 3, 4, 6, 4, 7, 6, 4, 5, 7, 5, 8, 7 };
        for (int i = 0; i < ACTION_UNITS.Length; i++)
        {
            Vector3[] deltas = new Vector3[vertices.Length];
            // There are 17 action units but only 9 vertices, so the index wraps: i = 9 (AU12)
            // lifts vertex 0, the same vertex as i = 0 (AU1). The lift is 0.1 in z at frame weight
            // 1.
            deltas[i % vertices.Length] = new Vector3(0f, 0f, 0.1f);
            mesh.AddBlendShapeFrame("AU" + ACTION_UNITS[i], 1f, deltas, null, null);
        }
        return mesh;
    }
}
