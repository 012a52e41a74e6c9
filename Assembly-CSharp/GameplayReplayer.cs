/*
 * Replays a saved session against a BlockController. The constructor loads the SaveInfo that the
 * recorder wrote. Update pops timed entries from Records as the local clock reaches their deltas
 * and rotates blocks for rotate entries. GenerateBlocks is called separately: it pops the next
 * block-generation entry and writes its properties onto the board's blocks. A null front entry is
 * treated as the end of a list.
 */
using UnityEngine;

public class GameplayReplayer
{
	GameplayRecorderConcrete.SaveInfo _replay;
	BlockController _blockController;
	float _currentTime;
	bool _isFinished;
		
	public GameplayReplayer(BlockController blockController, string fileName)
	{
		_blockController = blockController;
		_replay =  BinarySaver.Load<GameplayRecorderConcrete.SaveInfo>(UserSettingsPath.GetPathToDocuments() + fileName);
		
		EventLocator.Inst.Subscribe("GAME_OVER", Destroy);
		EventLocator.Inst.Subscribe("SHOW_WIN_SCREEN", Destroy);
	}

	public static GameplayReplayer Create(BlockController blockController)
	{
		return GameplayReplayerFactory.CreateReplayer(blockController);
	}

	void Destroy (object obj)
	{
		EventLocator.Inst.Unsubscribe("GAME_OVER", Destroy);	
		EventLocator.Inst.Unsubscribe("SHOW_WIN_SCREEN", Destroy);
	}

	void RotateBlock(BlockInfo blockInfo)
	{
		BlockBehavior blockBehavior = _blockController.GetBlockAt(blockInfo.Row, blockInfo.Column);
		bool isRotated = blockBehavior.RotateBlock();	
		// A failed rotation is only logged, and the replay goes on.
		if (!isRotated)
		{
			Logger.LogError(string.Format("Block is NOT rotated. Row = {0}. Column = {1}", blockInfo.Row, blockInfo.Column));
		}
	}

	public bool GenerateBlocks(BlockBehavior[] oldBlocks)
	{
		// The entry is popped before the checks, so a length mismatch still uses it up. oldBlocks
		// only supplies the expected count; target blocks are looked up by each recorded row and
		// column.
		GameplayRecordInfo recordInfo = _replay.RecordsBlocksGenerating.PopFront();
		if (recordInfo == null)
		{
			Logger.LogInfo("GenerateBlocks Empty");
			return false;
		}
		if (recordInfo.GeneratingBlocks.Length != oldBlocks.Length)
		{
			Logger.LogError(string.Format("GenerateBlocks {0} != {1}!!", recordInfo.GeneratingBlocks.Length, oldBlocks.Length));
			return false;	
		}

		foreach(BlockInfo blockInfo in recordInfo.GeneratingBlocks)
		{
			BlockBehavior block = _blockController.GetBlockAt(blockInfo.Row, blockInfo.Column);
			block.SetMachedBlocks(null);
			block.SetProperties(blockInfo.IsBonus, 
			                    blockInfo.IsFixed, 
			                    blockInfo.IsEmpty, 
			                    blockInfo.BlockImageIndex, 
			                    blockInfo.RotationCount);
		}
	
		return true;
	}
	
	public void Update(float deltaTime)
	{
		// Once the records run out, every later call returns at once.
		if (_isFinished)
		{
			return;
		}

		_currentTime += deltaTime;
		while (true)
		{
			GameplayRecordInfo recordInfo = _replay.Records.Front();
			if (recordInfo == null)
			{
				Logger.LogInfo("GameplayRecorder events are over");
				_isFinished = true;
				return;
			}
			
			// Example: the clock is 0.30 and the front delta is 0.45, so the loop breaks and
			// waits. A later clock of 0.50 pops the entry and leaves 0.05 toward the next one.
			if (_currentTime >= recordInfo.TimeFromLastEvent - 0.008333334f)
			{
				_replay.Records.PopFront();
				// Deltas are measured from the previous record, so the clock keeps only the time past
				// this record; the loop can consume several records in one frame.
				_currentTime -= recordInfo.TimeFromLastEvent;
				if (recordInfo.Type == GameplayRecordInfoType.RotateBlock)
				{
					RotateBlock(recordInfo.RotatingBlock);
				}
			}
			else
			{
				break;
			}
		}
	}	
}
