using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Flight of a bonus sprite from its block to the score label; at the end the bonus is scored.
/// </summary>
public class AddBonusAnim
{
    private const float FlyDuration = 1f;

    // Bonuses in flight; one destroyed with its scene no longer counts.
    private static readonly List<GameObject> _flying = new List<GameObject>();

    public static int Count
    {
        get
        {
            _flying.RemoveAll(bonus => bonus == null);
            return _flying.Count;
        }
    }

    /// <summary>
    /// Starts the flight on the bonus object itself, so it stops when the bonus is destroyed.
    /// </summary>
    public static void Fly(Level level, BonusBehavior bonus)
    {
        var bonusObject = bonus.gameObject;
        var sprite = bonus.Sprite;
        var from = sprite.Position;
        var to = (Vector2)GameObject.Find("TextScores").transform.position;
        var particle = (GameObject)Object.Instantiate(level.GetParticleBonusPrefab(), bonusObject.transform.position, Quaternion.identity);

        _flying.Add(bonusObject);
        bonus.StartCoroutine(TweetNano.To(FlyDuration, delegate
        {
            _flying.Remove(bonusObject);
            level.LevelManager.AddBonusScore();
            level.SoundManager.PlaySoundBonus();
            Object.Destroy(particle);
            Object.Destroy(bonusObject);
        }, 0f, 1f, delegate(float t)
        {
            sprite.Position = Vector2.Lerp(from, to, t);
            particle.transform.position = bonusObject.transform.position;
        }, null, true));
    }
}
