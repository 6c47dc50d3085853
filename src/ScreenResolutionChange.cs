/*
 * Fills a UIPopupList with the screen's supported resolutions as "WIDTHxHEIGHT" text, preselecting
 * the current one, tracks the chosen entry each frame, and applies it when ApplyChanges is called,
 * as the apply button does by message.
 */
using UnityEngine;

public class ScreenResolutionChange : MonoBehaviour
{
    UIPopupList popupList;
    Resolution[] resolutions;
    string[] resolutionMenuText;

    string selectedWidth;
    string selectedHeight;


    public bool isFullscreen = true;

    void Start()
    {
        popupList = GetComponent<UIPopupList>();
        resolutions = Screen.resolutions;
        resolutionMenuText = new string[resolutions.Length];

        popupList.items.Clear();

        for (int i = 0; i < resolutions.Length; i++)
        {
            resolutionMenuText[i] = resolutions[i].width.ToString() + "x" + resolutions[i].height.ToString();
            // 512x384 stays in resolutionMenuText but isn't offered in the list.
            if (resolutionMenuText[i] != "512x384")
            {
                popupList.items.Add(resolutionMenuText[i]);
            }
            if (resolutionMenuText[i] == Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString())
            {
                popupList.selection = resolutionMenuText[i];
            }
        }
    }

    void Update()
    {
        string[] xSeperator = new string[] { "x" };
        // Splitting "1920x1080" on "x" gives "1920" and "1080"; a selection that doesn't split
        // into exactly two parts keeps the previous width and height.
        string[] splitResult = popupList.selection.Split(xSeperator, System.StringSplitOptions.None);
        if (splitResult.Length == 2)
        {
            selectedWidth = splitResult[0];
            selectedHeight = splitResult[1];
        }
    }

    public void ApplyChanges()
    {
        // SetResolution runs only when the choice differs from the current resolution's text.
        if (selectedWidth + "x" + selectedHeight != Screen.currentResolution.width.ToString() + "x" + Screen.currentResolution.height.ToString())
        {
            int width = int.Parse(selectedWidth);
            int height = int.Parse(selectedHeight);
            Screen.SetResolution(width, height, isFullscreen);
        }
    }
}
