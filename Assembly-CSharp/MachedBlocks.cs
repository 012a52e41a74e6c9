/*
 * Drives the electric animation through one group of connected blocks, and counts groups in flight
 * across the game in the static Count. The constructor marks the blocks as waiting, starts the
 * sound for the first group and animates each block in column 0 that connects left. Each block
 * calls AnimNext when its animation ends, which spreads the animation to connected neighbours and
 * lights a lamp when a last-column block connects right. When nothing is pending it awards a combo
 * for more than one lamp, notifies the controller, regenerates the blocks if needed and releases
 * its share of Count, stopping the sound when none remain.
 */
using System.Collections.Generic;
using System.Linq;

public class MachedBlocks
{
	private readonly BlockController _blockController;
	/// <summary>
	/// Block animations started and not yet finished; the group is done when this falls back to
	/// zero.
	/// </summary>
	private int _animCount;
	private int _animCountTok;
	private int _bulbCnt;
	public static int Count = 0;

	public MachedBlocks(BlockController blockController, List<BlockBehavior> blocks)
	{
		_blockController = blockController;

		// The sound starts only for the first active chain and only while the game runs, so
		// overlapping chains do not restart it.
		if (Count == 0 && _blockController.GetState() == GameplayState.Game)
			_blockController.PlayTokSound();
		++Count;

		foreach (var block in blocks)
		{
			block.SetMachedBlocks(this);
			block.SetState(BlockState.WaitAnim);
			if (block.Column == 0 && block.IsConnectionLeft())
			{
				block.ElectricAnim(3);
				_animCount++;
			}
		}
	}

	public void AnimNext(BlockBehavior block)
	{
		// This finished animation is replaced only by neighbours whose ElectricAnim returns true.
		// Example: a block joined up and right, both starting, leaves the count one higher than
		// before.
		_animCount--;

		var row = block.Row;
		var col = block.Column;

		if (col == _blockController.ColumnCount - 1 && block.IsConnectionRight())
		{
			AddTokAnimRight(block);
		}

		if (block.IsConnectedUp() && _blockController.GetBlockAt(row - 1, col).ElectricAnim(2))
			_animCount++;
		if (block.IsConnectedDown() && _blockController.GetBlockAt(row + 1, col).ElectricAnim(0))
			_animCount++;
		if (block.IsConnectedLeft() && _blockController.GetBlockAt(row, col - 1).ElectricAnim(1))
			_animCount++;
		if (block.IsConnectedRight() && _blockController.GetBlockAt(row, col + 1).ElectricAnim(3))
			_animCount++;

		if (_animCount == 0)
		{
			// Example: three lamps lit by one group give a combo of 3; a single lamp gives none.
			if (_bulbCnt > 1 && _blockController.Level != null)
				_blockController.Level.LevelManager.AddCombo(_bulbCnt);
			if (_blockController.OnFinishTokAnim != null)
				_blockController.OnFinishTokAnim();

			if (_blockController.IsNeedToGenerateAfterRotating)
			{
				var blocksToGenerate = _blockController.GetBlocksByMachedBlocks(this).ToArray();
				RegenerateBlocks(blocksToGenerate);
			}

			OnFinishAnim();
		}
	}

	private void RegenerateBlocks(BlockBehavior[] blocksToGenerate)
	{
		// When a replayer reports its blocks as correct, its generation stands and nothing is
		// recorded.
		if (_blockController.GetGameplayReplayer() != null)
		{
			var isCorrectGoalBlocks = _blockController.GetGameplayReplayer().GenerateBlocks(blocksToGenerate);

			if (isCorrectGoalBlocks)
				return;
		}

		foreach (var block in blocksToGenerate)
		{
			// Detaching first unties the regenerated blocks from this finished group.
			block.SetMachedBlocks(null);
			block.Generate(false, false);
		}
		
		_blockController.GameplayRecorder.AddRecordGenerateBlock(blocksToGenerate);
	}

	private void OnFinishAnim()
	{
		if (_animCount == 0 && _animCountTok == 0)
		{
			// The guard keeps Count from going negative after StopSound has reset it.
			if (Count > 0)
				--Count;
			if (Count == 0)
			{
				StopSound();
			}
		}
	}

	public void StopSound()
	{
		// Resets the shared count outright, so groups finishing later only meet the guard in
		// OnFinishAnim.
		Count = 0;
		if (_blockController.Level != null)
		{
			_blockController.Level.SoundManager.TokSoundBehavior.Stop();
		}
	}

	private void AddTokAnimRight(BlockBehavior block)
	{
		_bulbCnt++;
		// This counter rises and drops straight back in LightUp, so it is zero again once this
		// returns.
		_animCountTok++;
		LightUp();
	}

	private void LightUp()
	{
		if (_blockController.Level != null)
			_blockController.Level.LightUp();
		_animCountTok--;
	}
}
