/*
 * Drives the bullet-time energy slider and its button caption; AddEngery also replays the
 * animation when one is set.
 */
using UnityEngine;

public class UpdateBulletTime : MonoBehaviour {

    public UISlider slider;
    public Animation anim;
    public UILabel btnText;

    private float minEngery;
    private float maxEngery;

	// Use this for initialization
	void Start ()
    {
        slider.sliderValue = 0;
    }

    public void Reset(float minEngery, float maxEngery)
    {
        this.minEngery = minEngery;
        this.maxEngery = maxEngery;
        UpdateEnergy(minEngery);
    }

    public void UpdateEnergy(float energy)
    {
        // The argument is used as the current energy and is divided only by the stored maximum:
        // after Reset(0, 100), a value of 25 gives 0.25.
        slider.sliderValue =energy / maxEngery;
    }

    public void AddEngery(float energy)
    {
        if (anim != null)
        {
            anim.Play();
        }
        UpdateEnergy(energy);
    }


    public void ShowPlayState()
    {
        btnText.text = "BTime";
    }

    public void ShowStopState()
    {
        btnText.text = "Stop";
    }
}
