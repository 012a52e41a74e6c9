/*
 * Builds a Building for each building child of the scene's City object and lights their windows
 * according to the level settings.
 */
using System.Linq;
using UnityEngine;

public class City
{
    private Building[] _buildings;

    public City()
    {
        var objCity = GameObject.Find("City");
        // Buildings are numbered 1 to 6 and then 8 onward, so array index 6 maps to house8/h8 and
        // number 7 is skipped.
        var totalBuildings = objCity.transform.childCount - 1;
        _buildings = new Building[totalBuildings]; // one child node is unused (buildings)

        for (var i = 0; i < _buildings.Length; i++)
        {
            var buildingNumber = (i > 5) ? i + 2 : i + 1;
            _buildings[i] = new Building(objCity, "house" + buildingNumber, "h" + buildingNumber, buildingNumber);
        }
    }

    public void Prepare()
    {
        var allBuildings = LevelSettings.GetBuildingIndicies().ToArray();
        for (var i = 0; i < _buildings.Length; i++)
        {
            // A building is fully lit when its 1-based position appears in the level's building
            // list, and dark otherwise.
            var isLightUp = allBuildings.Contains(i + 1);
            _buildings[i].SetWinState(isLightUp);
        }
    }

    public int GetLightWinCount(int building)
    {
        return _buildings[building - 1].LightUpWin;
    }

    public int GetWinCount(int building)
    {
        return _buildings[building - 1].TotalWin;
    }

    /// <summary>
    /// Once the current level's building is full, returns false without lighting anything, which
    /// CityScene takes as the cue to move to the next level index.
    /// </summary>
    public bool LightUp(int cnt)
    {
        var b = LevelSettings.Building;
        var building = _buildings[b.Index - 1];
        if (!building.IsAllWinLightUp())
        {
            building.LightUp(cnt);
            return true;
        }

        return false;
    }

    private bool IsAllWinLightUp()
    {
        foreach (var b in _buildings)
        {
            if (!b.IsAllWinLightUp())
                return false;
        }

        return true;
    }
}
