// Stand-in for the engine's player, not Unity: the tea-table prototype's scene, built in code.
using UnityEngine;

public partial class Scene
{
    /// <summary>
    /// The scene has three lady panels, each with four labels and four buttons, plus a row of
    /// theme, question and actual-world widgets for each of the three propositions.
    /// </summary>
    public static Scene Tea()
    {
        Scene scene = new Scene();
        GameObject table = scene.Make("Tea");
        TineolaUnity tea = table.AddComponent<TineolaUnity>();
        string[] names = new string[] { "Fanny", "Jane", "Elizabeth" };
        string[] bachelors = new string[] { "William", "Frederick", "Charles" };
        CharacterPanel[] panels = new CharacterPanel[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject o = scene.Make(names[i] + " panel", table);
            CharacterPanel panel = Add<CharacterPanel>(o, "characterName", scene.Label(names[i] + " name", o), "worldInfo", scene.Label(names[i] + " match", o),
                "satisfaction", scene.Label(names[i] + " satisfaction", o), "thematicWorldText", scene.Label(names[i] + " worlds", o));
            for (int b = 0; b < bachelors.Length; b++)
            {
                // Copying b gives each lambda its own bachelor index rather than the shared loop
                // variable.
                int bachelor = b;
                // The name "Fanny William" is unique, but the label "William" appears on three
                // panels. Press takes the first match, so "click William" always hits Fanny's
                // panel, and the other ladies can only be reached by the full name.
                scene.Button(names[i] + " " + bachelors[b], bachelors[b], o, () => panel.AssignBachelor(bachelor));
            }
            // "Act" is also shared by all three panels, so it reaches Fanny's unless a name like
            // "Jane Act" is used.
            scene.Button(names[i] + " Act", "Act", o, panel.OnActClicked);
            panels[i] = panel;
        }
        string[] themes = new string[] { "Personal", "Family", "Societal" };
        string[] propositions = new string[] { "Wealthy", "Devout", "Driven" };
        for (int i = 0; i < themes.Length; i++)
        {
            int index = i;
            // The toggles share the "Theme" group and Personal starts on, so Press keeps exactly
            // one theme on at a time.
            scene.Toggle(themes[i], themes[i], table, "Theme", () => tea.ChangeTheme(index), i == 0);
            scene.Button("Ask " + propositions[i], propositions[i], table, () => tea.AskAbout(index));
            // With no group, Press turns no other toggle off and sets this one on, so the toggle
            // command can never turn it off again. Its label matches the Ask button's, but Press
            // tells them apart by widget type.
            scene.Toggle("Actual " + propositions[i], propositions[i], table, null, () => tea.OnActualWorldValueChanged(index));
        }
        Set(tea, "actualWorld", scene.Label("Actual world", table), "statusText", scene.Label("Status", table),
            "character1", panels[0], "character2", panels[1], "character3", panels[2]);
        return scene;
    }
}
