/*
 * Contract for recording play: rotations by cell, generated blocks from a grid or sequence, timed
 * Update, and Save.
 */
using System.Collections.Generic;

public interface IGameplayRecorder
{
    void AddRecordRotateBlock(int row, int column);
    void AddRecordGenerateBlock(BlockBehavior[,] blocks, int rowCount, int columnCount);
    void AddRecordGenerateBlock(IEnumerable<BlockBehavior> blocks);
    void Update(float deltaTime);
    void Save();
}
