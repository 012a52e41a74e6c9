/*
 * Records a play session as two lists and saves them to a .rec file in the documents folder.
 * Rotations and periodic pings go into _records, each stamped with the time since the previous
 * entry, which Update's clock provides. Block generations go into _recordsBlocksGenerating. Save
 * serializes both lists through BinarySaver; it runs on the pause event, and on game over or win
 * just before the event subscriptions are dropped. GameplayRecorderEmpty implements the same
 * interface and does nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System;

public class GameplayRecorderConcrete : IGameplayRecorder
{
	public class GameplayRecorderEmpty : IGameplayRecorder
	{
		public void AddRecordRotateBlock(int row, int column)
		{
		}

		public void AddRecordGenerateBlock(BlockBehavior[,] blocks, int rowCount, int columnCount)
		{
		}

		public void AddRecordGenerateBlock (IEnumerable<BlockBehavior> blocks)
		{

		}

		public void Update(float deltaTime)
		{
		}

		public void Save()
		{
		}
	}
	
	[Serializable]
	public class SaveInfo
	{
		public List<GameplayRecordInfo> Records;
		public List<GameplayRecordInfo> RecordsBlocksGenerating;
	}
	
	/// <summary>
	/// This is the longest gap Update allows before it inserts a ping, so a stored delta exceeds it
	/// by at most one frame's time.
	/// </summary>
	const float _pingPeriodTime = 0.4f;
	readonly List<GameplayRecordInfo> _records = new List<GameplayRecordInfo>();
	readonly List<GameplayRecordInfo> _recordsBlocksGenerating = new List<GameplayRecordInfo>();
	float _previousEventTime;
	float _currentTime;
	string _pathToSaveFile;
	
	public GameplayRecorderConcrete()
	{
		// The file name joins the level index with the local start time to the second, so
		// recorders started in different seconds write separate files.
		string fileName = string.Format("{0} - {1}.rec", LevelSettings.LevelIndex, DateTime.Now.ToString("yyyyMMdd_HHmmss"));
		_pathToSaveFile =  UserSettingsPath.GetPathToDocuments() + fileName;

		EventLocator.Inst.Subscribe("EVENT_PAUSE", OnPause);
		EventLocator.Inst.Subscribe("GAME_OVER", Destroy);
		EventLocator.Inst.Subscribe("SHOW_WIN_SCREEN", Destroy);
	}

	void ResumeRecord()
	{
	}
	
	public static IGameplayRecorder Create()
	{
		return GameplayReplayerFactory.CreateRecorder();
	}

	public void Save()
	{
		SaveInfo saveInfo = new SaveInfo
		{
			Records = _records,
			RecordsBlocksGenerating = _recordsBlocksGenerating
		};
		BinarySaver.Save(saveInfo, _pathToSaveFile);
	}

	void OnPause (object obj)
	{
		Save ();
	}
	
	public void Destroy(object obj)
	{
		Save();
		EventLocator.Inst.Unsubscribe("EVENT_PAUSE", OnPause);	
		EventLocator.Inst.Unsubscribe("GAME_OVER", Destroy);	
		EventLocator.Inst.Unsubscribe("SHOW_WIN_SCREEN", Destroy);
	}
	
	/// <summary>
	/// Yields the first rowCount by columnCount cells row by row. Because it is lazy, no cell is
	/// read until the caller enumerates it.
	/// </summary>
	IEnumerable<BlockBehavior> GetBlocksFromMatrix(BlockBehavior[, ] blocks, int rowCount, int columnCount)
	{
		for(int row = 0; row < rowCount; row++)
		{
			for(int column = 0; column < columnCount; column++)
			{
				yield return blocks[row, column];
			}			
		}
	}

	void AddRecordPing()
	{
		// Ping entries carry only elapsed time, so a replay's clock stays in step between real
		// events.
		_records.Add(new GameplayRecordInfo
		             {
						Type = GameplayRecordInfoType.Ping,
			 			TimeFromLastEvent = _currentTime - _previousEventTime
					 });
		
		_previousEventTime = _currentTime;
	}	
	
	public void AddRecordRotateBlock(int row, int column)
	{
		_records.Add(GameplayRecordInfo.CreateRecordRotateBlock(_currentTime - _previousEventTime, row, column));

		_previousEventTime = _currentTime;
	}
	
	public void AddRecordGenerateBlock(BlockBehavior[, ] blocks, int rowCount, int columnCount)
	{
		AddRecordGenerateBlock(GetBlocksFromMatrix(blocks, rowCount, columnCount));
	}

	public void AddRecordGenerateBlock(IEnumerable<BlockBehavior> blocks)
	{
		// ToArray enumerates the matrix iterator and calls GetBlockInfo on every block here, at
		// record time. The zero delta means these entries are not played back on the clock.
		_recordsBlocksGenerating.Add(GameplayRecordInfo.CreateRecordGenerateBlocks(0f, blocks.Select(b => b.GetBlockInfo()).ToArray()));				
	}
			
	public void Update(float deltaTime)
	{
		_currentTime += deltaTime;

		// Example: the last event was at 1.0 s and a frame brings the clock to 1.45 s. Since 1.45
		// > 1.4, a ping with delta 0.45 is added and the base moves to 1.45.
		if (_currentTime > _previousEventTime + _pingPeriodTime)
		{
			AddRecordPing();
		}
	}		
}
