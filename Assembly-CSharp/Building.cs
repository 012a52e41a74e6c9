/*
 * Wraps one building sprite and its window sprites, tracks how many windows are lit and dims the
 * building to match. Windows start hidden. SetWinState lights or clears all of them at once.
 * LightUp reveals hidden ones one by one through BlinkWindow, which makes each window visible
 * immediately, so it counts as lit at once.
 */
using UnityEngine;
using ex2D;

public class Building
{
    private const float OFF_MULTIPLIER = 0.2f;

    public int TotalWin;
    public int LightUpWin;

    private SpriteWrapperBase _building;
    private SpriteWrapperBase[] _windows;
    private int _buildingNumber;

    public Building(GameObject objCity, string parentBuildingName, string buildingName, int buildingNumber)
    {
        var parentBuilding = SpriteHelper.GetChild(objCity, parentBuildingName);
        _building = SpriteWrapperBase.Get(SpriteHelper.GetChild(parentBuilding, buildingName));

        _buildingNumber = buildingNumber;

        var buildingContainer = _building.gameObject.transform.parent;
        // All children of the container but one are taken as windows. A child named w3 fills slot
        // 2, so the window names must run from w1 to wN, where N is TotalWin.
        TotalWin = buildingContainer.childCount - 1;
        _windows = new SpriteWrapperBase[TotalWin];
        for (var i = 0; i < buildingContainer.childCount; i++)
        {
            var child = buildingContainer.GetChild(i).gameObject;
            if (child.name.StartsWith("w"))
            {
                var index = System.Convert.ToInt32(child.name.Substring(1));
                _windows[index - 1] = SpriteWrapperBase.Get(child);
                SpriteHelper.SetVisible(_windows[index - 1].gameObject, false);
            }
        }

        SetBuildingColorByLightWindows();
    }

    void SetBuildingColorByLightWindows()
    {
        var oldColor = _building.GetEx2dSprite().color;
        // Brightness runs from 0.2 with no windows lit to 1 with all lit: 3 of 10 lit gives 0.2 +
        // 0.8 × 3/10 = 0.44.
        var colorIntensity = OFF_MULTIPLIER + (1f - OFF_MULTIPLIER)*LightUpWin/TotalWin;
        _building.GetEx2dSprite().color = new Color(colorIntensity, colorIntensity, colorIntensity, oldColor.a);
    }

    public bool IsAllWinLightUp()
    {
        return LightUpWin >= TotalWin;
    }

    public void SetWinState(bool isLightUp)
    {
        foreach (var window in _windows)
        {
            SpriteHelper.SetVisible(window.gameObject, isLightUp);
        }
        LightUpWin = isLightUp ? TotalWin : 0;
        SetBuildingColorByLightWindows();
    }

    /// <summary>
    /// Returns the part of cnt that was not used: asking for 5 when only 2 windows are dark lights
    /// both and returns 3.
    /// </summary>
    public int LightUp(int cnt)
    {
        foreach (var w in _windows)
        {
            if (!SpriteHelper.IsVisible(w.gameObject))
            {
                new BlinkWindow(w);
                LightUpWin += 1;
                SetBuildingColorByLightWindows();
                cnt -= 1;
            }

            if (cnt <= 0 || IsAllWinLightUp())
                break;
        }

        return cnt;
    }
}
