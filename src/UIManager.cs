/*
 * Holds the sliders and the blend-shape dropdown. FaceMesh fills the dropdown from Awake and reads
 * H, Alpha and Beta every physics step; these return the constants 10, 0.1 and 0.1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{

    public Slider FACSSlider;
    public Slider hSlider;
    public Slider alphaSlider;
    public Slider betaSlider;
    public Dropdown dropDown;

    bool locked;

    // Use this for initialization
    void Start()
    {
        locked = false;
        hSlider.value = 10f;
        alphaSlider.value = 0.4f;
        betaSlider.value = 0.4f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void AddDropdownOptions(List<string> options)
    {
        // Start resets locked to false, and Unity runs Awake before Start for objects in the
        // loaded scene. So the lock only blocks repeat calls made after Start.
        if (!locked)
        {
            dropDown.AddOptions(options);
            locked = true;
        }
    }


    public float H
    {
        get { return 10.0f; }
    }

    public float Alpha
    {
        get { return 0.1f; }
    }

    public float Beta
    {
        get { return 0.1f; }
    }

    public void initWeights(int size)
    {

    }

    public void OnDropdownChange()
    {

    }

    public void RandomizeWeights()
    {

    }

    public void ResetWeights()
    {

    }

}
