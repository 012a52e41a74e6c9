/*
 * Shows a floating combo label and returns the score bonus for it. Show clones the scene object
 * named TextCombo, gives the clone its own material and picks a title and multiplier from the
 * combo size. It then starts a tween that fades the label out while raising it, with Destroy as
 * its callback. Every live label sits in a static list and listens for the restart event, and the
 * static Count tracks labels shown within the last second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Текст при комбо
/// </summary>
public class ComboText
{
    /// <summary>
    /// Flips on every Show, choosing between the two start positions in turn.
    /// </summary>
    private static bool _toChangeStartPosition;
    private static readonly Vector2 _pos1 = new Vector2(-30, 0f);
    private static readonly Vector2 _pos2 = new Vector2(-30, 0f);

    //список отображаемых текстов
    private static List<ComboText> _comboTexts = new List<ComboText>();

    private MonoBehaviour _animationBehavior;

    private TextMesh _textCombo;

    /// <summary>
    /// Raised by Show and lowered one second later by DecrementCount; OnRestart resets it to zero.
    /// </summary>
    public static int Count;

    /// <summary>
    /// Iterates over a copy because Destroy removes each item from _comboTexts.
    /// </summary>
    public static void DestroyAll()
    {
        var items = _comboTexts.ToList();
        foreach (var item in items)
            item.Destroy();
    }

    private void SetTextAlpha(float alpha)
    {
        Color col = _textCombo.renderer.sharedMaterial.color;
        col.a = alpha;
        _textCombo.renderer.sharedMaterial.color = col;
    }

    /// <summary>
    /// Multiplier by combo size: 3 gives 1.5, 4 gives 2, 5 gives 2.5, above 5 gives 3, anything
    /// else 1. The returned bonus is 1000 * count * coef, truncated: count 3 gives 4500, count 6
    /// gives 18000, count 2 gives 2000.
    /// </summary>
    public int Show(int count)
    {
        _comboTexts.Add(this);
    
        _textCombo = ((GameObject)Object.Instantiate(GameObject.Find("TextCombo"))).GetComponent<TextMesh>();
        _textCombo.renderer.enabled = true;

        // A material copy for each clone, so the alpha fade applied through sharedMaterial changes
        // only this label and not the object it was cloned from.
        _textCombo.renderer.material = new Material(_textCombo.renderer.material);
        _textCombo.transform.localScale = _textCombo.transform.localScale * 1.15f;

        var coef = 1f;
        if (count == 3)
            coef = 1.5f;
        if (count == 4)
            coef = 2f;
        if (count == 5)
            coef = 2.5f;
        if(count > 5)
            coef = 3f;

        var scoreIncrement = (int) (1000*count*coef);

        var comboString = "COMBO !\n+";
        if(count == 3)
            comboString = "SUPER COMBO !\n+";
        if(count == 4)
            comboString = "MEGA COMBO !\n+";
        if(count == 5)
            comboString = "HYPER COMBO !\n+";
        if(count > 5)
            comboString = "ULTRA COMBO !\n+";

        _textCombo.text = comboString + scoreIncrement.ToString();

        _toChangeStartPosition = !_toChangeStartPosition;
        var startPointPosition = _toChangeStartPosition ? _pos1 : _pos2;
        _textCombo.gameObject.SetPosition(startPointPosition);

        _animationBehavior = _textCombo.gameObject.AddComponent<MonoBehaviour>();
        // Animates alpha from 1 down to 0 and the y position from the start point up by 50 units,
        // passing Destroy to the tween runner for when it finishes.
        _animationBehavior.StartCoroutine(TweetNano.ToMulti(3f, 
                                                            Destroy, 
                                                            null,
                                                            true,
                                                            new[]
                                                            {
                                                                TweetOne.Create(1f, 0f, SetTextAlpha), 
                                                                TweetOne.Create(startPointPosition.y, startPointPosition.y + 50f, newY => _textCombo.gameObject.SetY(newY))
                                                            }));

        EventLocator.Inst.Subscribe("EVENT_RESTART", OnRestart);

        Count++;
        _animationBehavior.StartCoroutine(DecrementCount());

        return scoreIncrement;
    }

    private IEnumerator DecrementCount()
    {
        yield return new WaitForSeconds(1);
        Count--;
    }

    /// <summary>
    /// Destroy stops the DecrementCount coroutine along with the tween, so that decrement never
    /// happens; resetting the count here makes up for it.
    /// </summary>
    private void OnRestart(object obj)
    {
        Count = 0;
        Destroy();
    }

    private void Destroy()
    {
        _comboTexts.Remove(this);
        _animationBehavior.StopAllCoroutines();

        EventLocator.Inst.Unsubscribe("EVENT_RESTART", OnRestart);

        if(_textCombo != null)
            Object.Destroy(_textCombo.gameObject);
    }
}
