/*
 * Turns the three scenario toggles into a GenerationType, which is set to Fixed when the component
 * starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour {

    private GenerationType activeType;

    public Toggle FixedScenario, BalancedScenario, RandomScenario;

    public GenerationType ActiveType
    {
        get
        {
            return activeType;
        }
    }

    // Use this for initialization
    void Start () {
        activeType = GenerationType.Fixed;
	}

    public void OnScenarioButtonClicked()
    {
        // The toggles are checked in Fixed, Balanced, Random order, so if several are on the first
        // one wins. With none on, Fixed is used.
        if (FixedScenario.isOn)
        {
            activeType = GenerationType.Fixed;
        }
        else if (BalancedScenario.isOn)
        {
            activeType = GenerationType.Balanced;
        }
        else if (RandomScenario.isOn)
        {
            activeType = GenerationType.Random;
        }
        else
        {
            // Only one possible, so this is an error
            activeType = GenerationType.Fixed;
        }
        Debug.Log(activeType);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
