/*
 * Holds three tree materials and colour palettes for three stages of a run: sunny, sunset and
 * night. Awake publishes the instance, gives each assigned material its sunny colour and fills the
 * palettes once. UpdateTreeColour then picks a random colour from the palette for the current
 * distance band.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialsController : MonoBehaviour
{
    public Material mTreeMaterial1;
    public Material mTreeMaterial2;
    public Material mTreeMaterial3;

    public static MaterialsController instance;

    List<Color> mColorsSunny = new List<Color>();

    public static List<Color> mColorsSunset = new List<Color>();

    public static List<Color> mColorsNight = new List<Color>();

    void Awake()
    {
        instance = this;
        // Each material that is set starts in its own sunny colour.
        if (mTreeMaterial1 != null)
        {
            mTreeMaterial1.color = new Color32(108, 109, 38, 255);
        }
        if (mTreeMaterial2 != null)
        {
            mTreeMaterial2.color = new Color32(93, 116, 41, 255);
        }
        if (mTreeMaterial3 != null)
        {
            mTreeMaterial3.color = new Color32(33, 82, 78, 255);
        }
        if (mColorsSunny.Count == 0)
        {
            mColorsSunny.Add(new Color32(108, 109, 38, 255));
            mColorsSunny.Add(new Color32(93, 116, 41, 255));
            mColorsSunny.Add(new Color32(33, 82, 78, 255));
        }
        // The sunset and night lists are static and outlive the instance, so these Count checks
        // keep them from being filled twice.
        if (mColorsSunset.Count == 0)
        {
            mColorsSunset.Add(new Color32(154, 69, 141, 255));
            mColorsSunset.Add(new Color32(107, 69, 154, 255));
            mColorsSunset.Add(new Color32(154, 69, 69, 255));
            mColorsSunset.Add(new Color32(146, 41, 100, 255));
        }
        if (mColorsNight.Count == 0)
        {
            mColorsNight.Add(new Color32(61, 69, 109, 255));
            mColorsNight.Add(new Color32(90, 61, 109, 255));
            mColorsNight.Add(new Color32(109, 69, 72, 255));
        }

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateTreeColour()
    {
        if (Camera.main != null)
        {
            // The distance comes from the MoveCharacter component on the main camera or one of its
            // parents.
            float lMetersTravelled = Camera.main.GetComponentInParent<MoveCharacter>().mMetersTravelled;

            // Values below 250 set material 1, 250 up to 650 set material 2, and 650 or more set
            // material 3. At 400, material 2 takes one of the four sunset colours, because integer
            // Random.Range(0, 4) returns 0 to 3.
            if (lMetersTravelled < 250)
            {
                mTreeMaterial1.color = mColorsSunny[Random.Range(0, mColorsSunny.Count)];
            }
            else if (lMetersTravelled < 650)
            {
                mTreeMaterial2.color = mColorsSunset[Random.Range(0, mColorsSunset.Count)];
            }
            else
            {
                mTreeMaterial3.color = mColorsNight[Random.Range(0, mColorsNight.Count)];
            }

        }

    }

}
