/*
 * Cross-fades between track background images. Each frame the target image lerps toward white and
 * all others toward clear; once the target is over 95% opaque, a new random target is picked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Background
{
    public class BackgroundChanger : MonoBehaviour
    {
        [SerializeField]
        private Image[] _trackBackgroundImages;
        [SerializeField]
        private float _fadeSpeed = 5;

        private int _targetNum;
        private float _actualSpeed;

        private void Update()
        {
            _actualSpeed = _fadeSpeed * Time.deltaTime;

            for (int i = 0; i < _trackBackgroundImages.Length; i++)
            {
                _trackBackgroundImages[i].color = Color.Lerp(_trackBackgroundImages[i].color, _targetNum == i ? Color.white : Color.clear, _actualSpeed);

                // The integer Random.Range excludes its upper bound, so every index is valid, and
                // the same image can be picked again.
                if (_trackBackgroundImages[i].color.a > .95f && _targetNum == i)
                    _targetNum = Random.Range(0, _trackBackgroundImages.Length);
            }
        }
    }
}
