/*
 * Exposes Application.OpenURL as an instance method so that a UI event can open a page.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
    public void OpenSomePage(string url)
    {
        Application.OpenURL(url);
    }
}
