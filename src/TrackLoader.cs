/*
 * Menu singleton that switches the race track: a pick unloads any loaded track scene with build
 * index 1–3 and loads the chosen one additively. All buttons are disabled while this runs, and one
 * change at a time is allowed. Update eases each background colour and button scale toward
 * per-index targets, highlighting the chosen track. Afterwards the main camera snaps to the loaded
 * track's CamDot and the waiting text is shown; TankMain_Scr hides it again when the player's tank
 * is set up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TrackLoader : SingletonMonoBehaviour<TrackLoader>
{
    [SerializeField]
    private Image[] _trackBackgroundImages;
    [SerializeField]
    private Button[] _trackButtons;
    private RectTransform[] _trackButtonRectTrans;
    [SerializeField]
    private Button[] _otherButtons;

    [SerializeField]
    private float _fadeSpeed = 5f;
    /// <summary>
    /// Shared loop counter; each loop resets it before use.
    /// </summary>
    int _incrementNum;

    /// <summary>
    /// Parallel to _trackBackgroundImages and _trackButtons by index; Start fills them with
    /// transparent colours and unit scale.
    /// </summary>
    private Color[] _targetColors;
    private Vector3[] _targetScales;

    [SerializeField] private GameObject _waitingText;

    private void Start()
    {
        _targetColors = new Color[_trackBackgroundImages.Length];
        _incrementNum = 0;
        while (_incrementNum < _targetColors.Length)
        {
            _targetColors[_incrementNum] = Color.clear;
            _incrementNum++;
        }
        _trackButtonRectTrans = new RectTransform[_trackButtons.Length];
        _incrementNum = 0;
        while (_incrementNum < _trackButtonRectTrans.Length)
        {
            _trackButtonRectTrans[_incrementNum] = _trackButtons[_incrementNum].GetComponent<RectTransform>();
            _incrementNum++;
        }
        _targetScales = new Vector3[_trackButtonRectTrans.Length];
        _incrementNum = 0;
        while (_incrementNum < _targetScales.Length)
        {
            _targetScales[_incrementNum] = Vector3.one;
            _incrementNum++;
        }
    }
    /// <summary>
    /// Moves each value a fixed fraction toward its target each frame: with _fadeSpeed 5 at 60 fps,
    /// about 8% of the remaining gap.
    /// </summary>
    private void Update()
    {
        _incrementNum = 0;
        while(_incrementNum < _trackBackgroundImages.Length)
        {
            _trackBackgroundImages[_incrementNum].color = Color.Lerp(_trackBackgroundImages[_incrementNum].color, _targetColors[_incrementNum], _fadeSpeed * Time.deltaTime);
            _incrementNum++;
        }
        _incrementNum = 0;
        while(_incrementNum < _trackButtonRectTrans.Length)
        {
            _trackButtonRectTrans[_incrementNum].localScale = Vector3.Lerp(_trackButtonRectTrans[_incrementNum].localScale, _targetScales[_incrementNum], _fadeSpeed * Time.deltaTime);
            _incrementNum++;
        }
    }

    private IEnumerator changeTrackEnum;
    /// <summary>
    /// Ignored while a change is in progress, so rapid clicks start only one load.
    /// </summary>
    public void ChangeTrack(int i)
    {
        if (changeTrackEnum != null)
            return;
        changeTrackEnum = ChangeTrackEnum(i);
        StartCoroutine(changeTrackEnum);
    }

    /// <summary>
    /// i is a 1-based track number that equals the scene's build index; element i-1 is highlighted,
    /// so i = 2 makes element 1 white at 1.25 scale.
    /// </summary>
    public IEnumerator ChangeTrackEnum(int i)
    {
        _incrementNum = 0;
        while(_incrementNum < _trackButtons.Length)
        {
            _trackButtons[_incrementNum].enabled = false;
            _incrementNum++;
        }
        _incrementNum = 0;
        while (_incrementNum < _otherButtons.Length)
        {
            _otherButtons[_incrementNum].enabled = false;
            _incrementNum++;
        }
        _incrementNum = 0;
        while (_incrementNum < _targetColors.Length)
        {
            if (i != _incrementNum + 1)
                _targetColors[_incrementNum] = Color.clear;
            else
                _targetColors[_incrementNum] = Color.white;
            _incrementNum++;
        }
        _incrementNum = 0;
        while (_incrementNum < _targetScales.Length)
        {
            if (i != _incrementNum + 1)
                _targetScales[_incrementNum] = Vector3.one;
            else
                _targetScales[_incrementNum] = Vector3.one * 1.25f;
            _incrementNum++;
        }
        // Unloads every loaded track scene in 1–3, waiting for each unload before checking the
        // next.
        int sceneNum = 1;
        while (sceneNum < 4)
        {
            if (SceneManager.GetSceneByBuildIndex(sceneNum).isLoaded)
                yield return SceneManager.UnloadSceneAsync(sceneNum);
            sceneNum++;
        }
        // Loads only scene i, and only if it is not already loaded; an i outside 1–3 loads
        // nothing.
        sceneNum = 1;
        while (sceneNum < 4)
        {
            if (i == sceneNum)
                if (!SceneManager.GetSceneByBuildIndex(sceneNum).isLoaded)
                    yield return SceneManager.LoadSceneAsync(sceneNum, LoadSceneMode.Additive);
            sceneNum++;
        }
        _incrementNum = 0;
        while (_incrementNum < _trackButtons.Length)
        {
            _trackButtons[_incrementNum].enabled = true;
            _incrementNum++;
        }
        _incrementNum = 0;
        while (_incrementNum < _otherButtons.Length)
        {
            _otherButtons[_incrementNum].enabled = true;
            _incrementNum++;
        }
        // The freshly loaded scene must contain objects tagged CamDot and MainCamera.
        GameObject.FindGameObjectWithTag("MainCamera").transform.position = 
            GameObject.FindGameObjectWithTag("CamDot").transform.position;
        GameObject.FindGameObjectWithTag("MainCamera").transform.rotation =
            GameObject.FindGameObjectWithTag("CamDot").transform.rotation;
        SetSearchingText(true);
        // Clearing the handle lets the next ChangeTrack start.
        changeTrackEnum = null;
    }

    public void SetSearchingText(bool state)
    {
        _waitingText.SetActive(state);
    }
}
