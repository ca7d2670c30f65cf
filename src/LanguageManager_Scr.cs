/*
 * Drives the language dropdown. On start it restores the saved index, shows that option's image,
 * and loads the JSON text file under Resources/Languages named after the option's text. The parsed
 * fields are written into the serialized text slots by fixed position, so the order of _textPlaces
 * in the inspector must match the assignment order below. Any load or parse failure is caught and
 * only logged, and slots not yet assigned keep their previous text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using GALMEZA.Services.Analytics;

public class LanguageManager_Scr : MonoBehaviour
{
    [System.Serializable]
    public struct TextPlace
    {
        /// <summary>
        /// Name is never read here; only the Text reference and its position in the array matter.
        /// </summary>
        public string Name;
        public Text Text;
    }

    /// <summary>
    /// Field names must match the keys in the language JSON; Json.NET leaves any field whose key is
    /// missing as null.
    /// </summary>
    private struct TextLanguage
    {
        public string Time, Hits, Destroyed, Lap, Place, AskLater, HaveFun, Train, Multiplayer, NoMoney, ToShop, NoEnergy, Play;
        public string TimeRace, Searching, Yes, No, Buttons, Gyro, LowInternet, Disconnect;
    }

    [SerializeField]
    private TextPlace[] _textPlaces;

    private Dropdown _dropdownLanguages;
    private Image _imageLanguages;

    private void Start()
    {
        _imageLanguages = GetComponent<Image>();
        _dropdownLanguages = GetComponent<Dropdown>();
        // The saved index must fall inside the option list, because the next two calls index
        // options with it.
        _dropdownLanguages.value = Settings.GetLanguage();
        ChangeMainSprite(_dropdownLanguages.value);
        ChangeMainLanguage(_dropdownLanguages.value);
    }

    public void ChangeMainSprite(int newValue)
    {
        _imageLanguages.sprite = _dropdownLanguages.options[newValue].image;
    }

    public void ChangeMainLanguage(int newLanguage)
    {
        // The option's display text also serves as the resource path, so renaming an option means
        // renaming its file too.
        SerializeParams("Languages/" + _dropdownLanguages.options[newLanguage].text);
        Settings.SetLanguage(newLanguage);
    }

    private void SerializeParams(string name)
    {
        try
        {
            TextAsset textInfo = Resources.Load<TextAsset>(name);
            // If the resource is missing, Resources.Load returns null and reading text throws; the
            // catch below turns that into a log message.
            TextLanguage textLanguage = JsonConvert.DeserializeObject<TextLanguage>(textInfo.text);

            _textPlaces[0].Text.text = textLanguage.Time;
            _textPlaces[1].Text.text = textLanguage.Hits;
            _textPlaces[2].Text.text = textLanguage.Destroyed;
            _textPlaces[3].Text.text = textLanguage.Lap;
            _textPlaces[4].Text.text = textLanguage.Place;
            _textPlaces[5].Text.text = textLanguage.AskLater;
            _textPlaces[6].Text.text = textLanguage.HaveFun;
            _textPlaces[7].Text.text = textLanguage.Train;
            _textPlaces[8].Text.text = textLanguage.Multiplayer;
            _textPlaces[9].Text.text = textLanguage.NoMoney;
            _textPlaces[10].Text.text = textLanguage.ToShop;
            _textPlaces[11].Text.text = textLanguage.NoEnergy;
            _textPlaces[12].Text.text = textLanguage.Play;
            _textPlaces[13].Text.text = textLanguage.TimeRace;
            _textPlaces[14].Text.text = textLanguage.Searching;
            _textPlaces[15].Text.text = textLanguage.Yes;
            _textPlaces[16].Text.text = textLanguage.No;
            _textPlaces[17].Text.text = textLanguage.Buttons;
            _textPlaces[18].Text.text = textLanguage.Gyro;
            _textPlaces[19].Text.text = textLanguage.LowInternet;
            _textPlaces[20].Text.text = textLanguage.Disconnect;
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        } 
    }

    public void SendStatistic(int newLanguage)
    {
        Dictionary<string, string> myData = new Dictionary<string, string>
        {
            { "action", "language " + newLanguage },
        };

        // Reports the chosen index in the action value with an empty event name.
        AnalyticsController.Instance.LogEvent(string.Empty, myData);
    }
}
