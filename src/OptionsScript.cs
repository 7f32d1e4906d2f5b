/*
 * Loads saved settings into the GameManager's option controls and runtime values, and writes them
 * back whenever the controls change. On first run, marked by FirstPlay still being 0, it seeds
 * defaults: look-up on, sensitivity 6, music and sound at 0.5. Start needs the GameManager's
 * sliders, toggle and audio arrays assigned, and MusicArray must hold at least one source.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsScript : MonoBehaviour
{
    private GameManager gameManager;

    private void Start()
    {
        if (PlayerPrefs.GetInt("FirstPlay") == 0)
        {
            PlayerPrefs.SetInt("LookUp", 1);
            PlayerPrefs.SetFloat("Sens", 6);
            PlayerPrefs.SetFloat("Music", 0.5f);
            PlayerPrefs.SetFloat("Sound", 0.5f);

            PlayerPrefs.SetInt("FirstPlay", 1);
        }

        gameManager = FindObjectOfType<GameManager>();

        // Stored values other than 0 or 1 leave the toggle as it was.
        if (PlayerPrefs.GetInt("LookUp") == 0)
        {
            gameManager.lookUpRotateToggle.GetComponent<Toggle>().isOn = false;
        }
        else if (PlayerPrefs.GetInt("LookUp") == 1)
        {
            gameManager.lookUpRotateToggle.GetComponent<Toggle>().isOn = true;
        }

        float SensPlayerPref = PlayerPrefs.GetFloat("Sens");
        gameManager.sensitivitySlider.GetComponent<Slider>().value = SensPlayerPref;
        gameManager.sensitivity = SensPlayerPref;

        gameManager.musicValueSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat("Music");
        gameManager.soundValueSlider.GetComponent<Slider>().value = PlayerPrefs.GetFloat("Sound");

        // Values are read back from the controls rather than from PlayerPrefs, so each slider's
        // min and max clamp what reaches GameManager.
        gameManager.lookUpRotate = gameManager.lookUpRotateToggle.GetComponent<Toggle>().isOn;
        gameManager.sensitivity = gameManager.sensitivitySlider.GetComponent<Slider>().value;
        gameManager.musicValue = gameManager.musicValueSlider.GetComponent<Slider>().value;
        gameManager.MusicArray[0].volume = gameManager.musicValue;
        gameManager.soundValue = gameManager.soundValueSlider.GetComponent<Slider>().value;

        for (int i = 0; i < gameManager.SoundsArray.Length; i++)
        {
            gameManager.SoundsArray[i].volume = gameManager.soundValue;
        }

        // After loading, the object hides itself so the options panel starts closed; the
        // GetComponent check keeps it from disabling a GameManager on the same object.
        if (gameObject.activeInHierarchy == true && !gameObject.GetComponent<GameManager>())
        {
            gameObject.SetActive(false);
        }
    }

    public void LookUpBoolChange()
    {
        gameManager.lookUpRotate = gameManager.lookUpRotateToggle.GetComponent<Toggle>().isOn;

        // The camera's local rotation goes back to zero so no tilt carries over between modes.
        Camera.main.transform.localEulerAngles = Vector3.zero;

        if (gameManager.lookUpRotate == true)
        {
            PlayerPrefs.SetInt("LookUp", 1);
        }
        else
        {
            PlayerPrefs.SetInt("LookUp", 0);
        }
    }
    public void SensitivityChange()
    {
        gameManager.sensitivity = gameManager.sensitivitySlider.GetComponent<Slider>().value;
        PlayerPrefs.SetFloat("Sens", gameManager.sensitivity);
    }

    public void MusicValueChange()
    {
        gameManager.musicValue = gameManager.musicValueSlider.GetComponent<Slider>().value;
        gameManager.MusicArray[0].volume = gameManager.musicValue;
        PlayerPrefs.SetFloat("Music", gameManager.musicValue);
    }

    public void SoundValueChange()
    {
        gameManager.soundValue = gameManager.soundValueSlider.GetComponent<Slider>().value;
        // The inner voice follows the sound volume here as well as the effect sources.
        gameManager.InnerVoice.volume = gameManager.soundValue;

        for (int i = 0; i < gameManager.SoundsArray.Length; i++)
        {
            gameManager.SoundsArray[i].volume = gameManager.soundValue;
        }
        PlayerPrefs.SetFloat("Sound", gameManager.soundValue);
    }
}
