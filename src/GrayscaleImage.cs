/*
 * Each frame, tints this object's Image white at quarter opacity while the Button on it or a
 * parent is non-interactable, otherwise fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayScaleImage : MonoBehaviour
{
    private Button _button;
    private Image _image;
    private Color _color;

    private void Start() {
        _button = GetComponentInParent<Button>();
        _image = GetComponent<Image>();
        // White leaves the sprite's colours unchanged, so only alpha varies.
        _color = Color.white;
    }

    private void Update() {
        _image.color = _color;

        if (!_button.interactable) {
            _color.a = 0.25f;
        }
        else {
            _color.a = 1.0f;
        }
    }
}
