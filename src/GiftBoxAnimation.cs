using UnityEngine;
using System.Collections;

//Makes a gift box move a certain distance, in a specified direction and fadeout material in a meanwhile.
public class GiftBoxAnimation : MonoBehaviour
{
    public Material[] fadeoutMaterials;                     //Array of materials that will be altered in animation, to simulate fading.
    public Vector3 moveDirection;                           //Direction in which desired move has to happen.
    public float totalDisplacement;                         //Amount we want to move (meters).
    public float duration;                                  //Amount seconds we have the gift to move.

    private Transform giftTransform;                        //Gameobject currently playing animation.
    private float currentDisplacement;                      //How far along he is.
    private readonly Color defaultColor = new Color(1, 1, 1, 1); //Default color of all materials to which animation script is atteched to.
    private Vector3 defaultPosition;

    //Starts the animation from the beginning.
    public void StartAnimation()
    {
        currentDisplacement = 0.0f;
        StartCoroutine(Play());
    }

    private void Start()
    {
        giftTransform = transform;
        // Scales by 1.5 every time Start runs, so the enlarged size is relative to the scale set
        // in the scene.
        giftTransform.localScale *= 1.5f;
        // Captured after scaling and before the first reset, so every reset returns the box to its
        // spawn position.
        defaultPosition = giftTransform.position;
        ResetToDefaults();
        StartAnimation();
    }

    //Resets all renderer colors to defaults. If material is used in another object we need to reset settings.
    private void ResetToDefaults()
    {
        giftTransform.position = defaultPosition;
        foreach (Material material in fadeoutMaterials)
        {
            // Shared materials keep their changed colour outside play, so they are restored to
            // opaque white here and on quit.
            material.color = defaultColor;
        }
    }

    private void OnApplicationQuit()
    {
        ResetToDefaults();
    }

    private IEnumerator Play()
    {
        while (currentDisplacement < totalDisplacement)
        {
            // Each step moves totalDisplacement * fixedDeltaTime / duration; with 2 m, 0.02 s and
            // 1 s that is 0.04 m, taking 50 steps.
            currentDisplacement += totalDisplacement * Time.fixedDeltaTime / duration;
            transform.position += moveDirection * totalDisplacement * Time.fixedDeltaTime / duration;

            foreach (Material mat in fadeoutMaterials)
            {
                //Gets the color of material and fades it.
                mat.color -= new Color(0, 0, 0, Time.fixedDeltaTime / duration);
            }
            // Waits one fixed timestep in real time, so the total length depends on frame timing
            // and is only roughly duration.
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }

        ResetToDefaults();
    }
}
