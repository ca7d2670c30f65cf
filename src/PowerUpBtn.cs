/*
 * Cooldown fill for a power-up button: each enable disables the button and empties its image,
 * which refills over _coulDownTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpBtn : MonoBehaviour
{
    Image _image;
    Button _button;
    [SerializeField]
    float _coulDownTime = 5.0f;

    void OnEnable()
    {
        if (_image == null)
            _image = GetComponent<Image>();
        if (_button == null)
            _button = GetComponent<Button>();

        _button.interactable = false;
        _image.fillAmount = 0.0f;
    }

    void Update()
    {
        _image.fillAmount += Time.deltaTime / _coulDownTime;

        // Clickable at 90% fill, 4.5 s with the default 5.
        if (_image.fillAmount >= 0.9f && !_button.interactable)
            _button.interactable = true;
    }
}
