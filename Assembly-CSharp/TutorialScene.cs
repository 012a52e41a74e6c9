/*
 * Runs the tutorial screen. On its first Update it finds the Next button and the block controller
 * object and builds a BlockControllerTutorial from fixed arguments; from then on it drives that
 * controller every frame. Each time the tok animation finishes, the level is rebuilt after half a
 * second, so the demonstration repeats. Pressing Next stops the main background music and loads
 * level1.
 */
using System.Collections;
using UnityEngine;

public class TutorialScene : MonoBehaviour
{
    private bool _isFirstUpdated;
    private GameObject _objBlockController;
    private BlockController _blockController;
    private SpriteWithTextButton _butNext;
    private bool _isBlockControllerUpdate = true;

    private void InitLevel()
    {
        _butNext = GameObject.Find("ButtonNext").GetComponent<SpriteWithTextButton>();
        _butNext.Clicked += ButNext_Clicked;

        _objBlockController = GameObject.Find("BlockController");
        _blockController = new BlockControllerTutorial(null,
            "\r\n" +
            "в•\u00A0в•—в•ђв•—в•ђв•¦\r\n" +
            "в•”в•ђв•”в•\u00A0в•ђв•ђ\r\n" +
            "в•ќв•ђв•љв•ђв•ђв•ђ\r\n", 3, new Vector2(-101.5f, 53.0f));
        _blockController.InitLevel(_objBlockController.transform);
        _blockController.OnFinishTokAnim += () => { StartCoroutine(ReinitLevel()); };
    }

    /// <summary>
    /// The old blocks are hidden before InitLevel runs again on the same transform.
    /// </summary>
    private IEnumerator ReinitLevel()
    {
        yield return new WaitForSeconds(0.5f);
        _blockController.SetBlocksVisible(false);
        _blockController.InitLevel(_objBlockController.transform);
    }

    private void ButNext_Clicked(SpriteButton sender)
    {
        BackgroundMusicPlayer.Inst().StopMainBackgroundMusic();
        Application.LoadLevel("level1");
    }

    /// <summary>
    /// Setup runs from inside Update, guarded to happen once, so ManualUpdate first runs on that
    /// same frame right after InitLevel.
    /// </summary>
    private void FirstUpdate()
    {
        if (_isFirstUpdated)
        {
            return;
        }

        _isFirstUpdated = true;

        InitLevel();
    }

    private void Update()
    {
        FirstUpdate();
        if (_isBlockControllerUpdate)
        {
            _blockController.ManualUpdate();
        }
    }
}
