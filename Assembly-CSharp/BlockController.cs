/*
 * Builds and runs the puzzle field, a RowCount by six grid of BlockBehavior sprites whose
 * properties come either from a replayer or from random index sets that are then recorded. Each
 * frame ManualUpdate advances the recorder and replayer, handles clicks that rotate blocks and,
 * when IsNeedUpdate is set, reruns UpdateLogic. UpdateLogic clears old Connected marks and
 * flood-fills from every left-column block that opens left. For each connected right-column block
 * that opens right, it collects the chain and starts a delayed StartAnim coroutine. After 0.6
 * seconds CheckPath walks the chain again, and if it is unchanged and still spans both edges it is
 * handed to a new MachedBlocks; _lineDestroyingPrepareCount counts the chains waiting out that
 * delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Управлятор всеми блоками на уровне
/// <para>Отвечает за заполнение карты логики и отображение их на экране</para>
/// </summary>
public class BlockController
{
    /// <summary>
    /// Коэффициент времени, для перехода вращения блока в 90 градусов
    /// </summary>
    public float BlockRotatingDuration = 0.15f;

    /// <summary>
    /// Необходимо ли проконнектить уровень после вращения блока
    /// </summary>
    public bool IsNeedToGenerateAfterRotating = true;

    /// <summary>
    /// Необходимо ли анимировать увеличение блока (при его генерации) до его первоначального размера
    /// </summary>
    public bool IsBlockNeedToScaleUp = true;

    /// <summary>
    /// Indexed [row, column]; row 0 is the top row and column 0 is the left edge where chains
    /// start. Entries stay null until InitLevel fills them, and most methods here assume every cell
    /// is filled.
    /// </summary>
    private BlockBehavior[,] _blocks;

    public readonly int RowCount;

    public readonly int ColumnCount;

    /// <summary>
    /// Position given to block [0, 0]; each further column adds 40.32 to x and each further row
    /// subtracts 40.32 from y.
    /// </summary>
    private readonly Vector2 _areaTopLeft;

    //трансформ, к которому привязываем блоки
    private Transform _parentTransform;

    public Action OnFinishTokAnim;

    //префаб для создания большого блока
    public GameObject _blockPrefab;

    /// <summary>
    /// Reset to zero by InitLevel; this class does not change these counters anywhere else.
    /// </summary>
    public int BonusCount;

    public int EmptyCount;

    public int FixedCount;

    /// <summary>
    /// Необходимо ли перепроконнектить поле в данном кадре
    /// </summary>
    public bool IsNeedUpdate = true;

    //записьвывод действий при игре
    private IGameplayRecorder _gameplayRecorder;

    //воспроизведение действий при игре
    private GameplayReplayer _gameplayReplayer;

    //кол-во линий на данный момент, для которых исполняется анимация перед их уничтожением
    private int _lineDestroyingPrepareCount;

    /// <summary>
    /// May be null; PlayTokSound, InitLevel and GetState check for that, and GetState then reports
    /// GameplayState.Game.
    /// </summary>
    private Level _level;

    /// <summary>
    /// Обработчик установки свойства блока (используется при первичном создании уровня)
    /// </summary>
    private Action<BlockBehavior> _setBlockProperties;

    /// <summary>
    /// Only allocates the grid; no block exists until InitLevel runs, so ManualUpdate,
    /// SetBlocksVisible and the search methods must not be called before it.
    /// </summary>
    public BlockController(Level level, Vector2 areaTopLeft, int rowCount = 9)
    {
        _level = level;
        _areaTopLeft = areaTopLeft;
        RowCount = rowCount;
        // The column count is fixed at six whatever rowCount is passed.
        ColumnCount = 6;
        _blocks = new BlockBehavior[RowCount, ColumnCount];
    }

    /// <summary>
    /// Запись действий для игры
    /// </summary>
    public IGameplayRecorder GameplayRecorder { get { return _gameplayRecorder; } }

    /// <summary>
    /// Воспроизведение действий на поле
    /// </summary>
    public GameplayReplayer GetGameplayReplayer()
    {
        return _gameplayReplayer;
    }

    /// <summary>
    /// Проверяет, есть ли сейчас подготовленные для уничтожения цепочки 
    /// </summary>
    public bool IsHasLineDestroyingPrepare()
    {
        return _lineDestroyingPrepareCount > 0;
    }

    /// <summary>
    /// Проверяет, суещствует ли ячейка [row; column] на поле
    /// </summary>
    public bool IsCellExists(int row, int col)
    {
        // Valid rows are 0 to RowCount - 1 and columns 0 to ColumnCount - 1; with nine rows, (8,
        // 5) exists and (9, 0) or (0, -1) does not.
        return row > -1 && row < RowCount && col > -1 && col < ColumnCount;
    }

    /// <summary>
    /// Возвращает блок поля по его номерам ряда и колонки
    /// </summary>
    public BlockBehavior GetBlockAt(int row, int col)
    {
        // Returns null for any cell outside the grid instead of throwing, and also for a cell that
        // InitLevel has not filled yet.
        return IsCellExists(row, col) ? _blocks[row, col] : null;
    }

    /// <summary>
    /// Уровень, к которому относится данное поле
    /// </summary>
    public Level Level { get { return _level; } }

    /// <summary>
    /// Проиграть звук вращения блока
    /// </summary>
    public void PlayTokSound()
    {
        if (_level != null)
            _level.SoundManager.TokSoundBehavior.Play();
    }

    /// <summary>
    /// Tolerates null cells, so it works on the first InitLevel while the grid is still empty;
    /// destroyed cells are set to null so a second Clear skips them.
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
            {
                var block = _blocks[i, j];
                if (block == null) continue;
                block.Destroy();
                _blocks[i, j] = null;
            }
    }

    /// <summary>
    /// Unlike Clear, does not check for null, so it needs a fully filled grid.
    /// </summary>
    public void SetBlocksVisible(bool isVisible)
    {
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
                _blocks[i, j].gameObject.SetVisible(isVisible);
    }

    /// <summary>
    /// Создаем поле и заполняем логикой
    /// </summary>
    public void InitLevel(Transform parentTransform)
    {
        //загружаем префаб из ресурсов
        if (_blockPrefab == null)
        {
            // Loaded once and cached in the field, so later InitLevel calls reuse the same prefab
            // and atlas setup; a prefab assigned from outside skips this branch.
            _blockPrefab = (GameObject)Resources.Load("Prefabs/SpriteBlock");
            exAtlas atlas = _blockPrefab.GetComponent<exSprite>().atlas;
            PlatformDependent.Init2D(_blockPrefab, atlas);
        }

        // A fresh recorder and replayer are created for each level, so a restart does not carry
        // over events from the previous field.
        _gameplayRecorder = GameplayRecorderConcrete.Create();
        _gameplayReplayer = GameplayReplayer.Create(this);

        BonusCount = 0;
        EmptyCount = 0;
        FixedCount = 0;

        // Pending chains belong to the old blocks that Clear is about to destroy, so the counter
        // restarts at zero and IsHasLineDestroyingPrepare reads false.
        _lineDestroyingPrepareCount = 0;

        if (Level != null)
            Level.StopAllCoroutines();

        Clear();

        //создаем блоки
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
            {
                // Cells are filled row by row, left to right; each block learns its row and column
                // through Initialize before any properties are set.
                var createdBlock = PlatformDependent.CreateSpriteByPrefab(_blockPrefab);

                createdBlock.gameObject.transform.parent = parentTransform;
                createdBlock.gameObject.transform.localScale = new Vector3(1, 1, 1);
                // For example, with areaTopLeft at (0, 0) the block at row 2, column 3 sits at
                // (120.96, -80.64).
                createdBlock.Position = new Vector2(_areaTopLeft.x + j * 40.32f, _areaTopLeft.y - i * 40.32f);

                var block = createdBlock.gameObject.GetComponent<BlockBehavior>();
                block.Initialize(this, i, j);

                _blocks[i, j] = block;
            }

        //проставляем фиксированные блоки, бонусные и пустые
        GenerateBonusesAndFixedBlocks();

        // Runs one frame immediately so the new field gets connected and colored, provided
        // IsNeedUpdate is set.
        ManualUpdate();
    }

    /// <summary>
    /// Takes block properties from one of two sources. A replayer receives every block in row-major
    /// order and does all the work itself; in that case no random sets are drawn,
    /// SetBlockProperties is not called and nothing is recorded. Otherwise the properties come from
    /// random index sets and the result is recorded.
    /// </summary>
    private void GenerateBonusesAndFixedBlocks()
    {
        if (_gameplayReplayer != null)
        {
            var blocksCollection = Enumerable.Range(0, RowCount).SelectMany(row => Enumerable.Range(0, ColumnCount)
                                                                                             .Select(column => _blocks[row, column])).ToArray();
            _gameplayReplayer.GenerateBlocks(blocksCollection);
            return;
        }

        //вытаскиваем массивы индексов блоков в одномерной конвертации массивов
        var blocksEmpty = MathHelper.GenerateRandomValue(RowCount * ColumnCount, LevelSettings.EmptyCount);
        // Each set holds indices into the row-major flattening of the grid, drawn from 0 to
        // RowCount * ColumnCount - 1.
        var blocksFixed = MathHelper.GenerateRandomValue(RowCount * ColumnCount, LevelSettings.FixedCount);
        var blocksBonuses = MathHelper.GenerateRandomValue(RowCount * ColumnCount, LevelSettings.BonusCount);

        //теперь в функции задания свойств блока, нам остается просто проверить, содержит ли оный одиночный блок его индекс
        _setBlockProperties = (block) =>
        {
            // Row-major index: with six columns, row 2, column 3 gives 2 * 6 + 3 = 15, the same
            // numbering used to draw the sets.
            var blockArrayIndex = block.Row * ColumnCount + block.Column;
            var isEmpty = blocksEmpty.Contains(blockArrayIndex);
            // Empty wins: an index found in the empty set is neither fixed nor bonus, while a
            // non-empty block can be both fixed and bonus.
            var isFixed = !isEmpty && blocksFixed.Contains(blockArrayIndex);
            var isBonus = !isEmpty && blocksBonuses.Contains(blockArrayIndex);
            // Image index and rotation count are drawn fresh for every block regardless of the
            // three flags.
            block.SetProperties(isBonus, isFixed, isEmpty, BlockBehavior.GenerateBlockIndex(), BlockBehavior.GenerateRotationCount());
        };

        //используем метод устновки свойств блока
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
                SetBlockProperties(_blocks[i, j]);

        // The whole grid is recorded only after every block has its properties, so the record
        // matches the field as generated.
        _gameplayRecorder.AddRecordGenerateBlock(_blocks, RowCount, ColumnCount);
    }

    /// <summary>
    /// Установить блоку все необходимые ему параметры (при инициализации)
    /// </summary>
    protected virtual void SetBlockProperties(BlockBehavior block)
    {
        // The random-setup delegate is set only by GenerateBonusesAndFixedBlocks; without it a
        // block is generated plain, not fixed, bonus or empty. Subclasses override this to place
        // blocks from their own source.
        if (_setBlockProperties != null)
            _setBlockProperties(block);
        else
            block.Generate(isFixed: false, isBonus: false, isEmpty: false);
    }

    /// <summary>
    /// Получить индекс строки и колонки логики блока на основе клика по нему мышкой
    /// </summary>
    private RowAndColumnStruct GetRowAndColumnByPosition(Vector2 touchPosition)
    {
        // Inverts the placement in InitLevel, shifted by HalfCellSize before flooring. At the
        // centre of block (i, j) the row works out to (i * 40.32 + HalfCellSize) / 40.32 = i +
        // HalfCellSize / 40.32, which floors to i as long as HalfCellSize is below one cell; the
        // column works the same way with x.
        return new RowAndColumnStruct
        {
            Row = Mathf.FloorToInt(-(touchPosition.y - _areaTopLeft.y - BlockConst.HalfCellSize) / 40.32f),
            Column = Mathf.FloorToInt((touchPosition.x - _areaTopLeft.x + BlockConst.HalfCellSize) / 40.32f)
        };
    }

    /// <summary>
    /// Получить блок поля на основе клика по нему мышкой
    /// </summary>
    private BlockBehavior GetBlockByPosition(Vector2 touchPosition)
    {
        var rowAndColumn = GetRowAndColumnByPosition(touchPosition);

        // Flooring can produce -1 or values past the last index for touches outside the field;
        // those give null.
        if (rowAndColumn.Row.IsBetween(0, RowCount - 1) && rowAndColumn.Column.IsBetween(0, ColumnCount - 1))
            return _blocks[rowAndColumn.Row, rowAndColumn.Column];
        else
            return null;
    }

    /// <summary>
    /// Overridable input step; a click or touch over a block rotates it, and a touch outside the
    /// field is ignored.
    /// </summary>
    protected virtual void HandleMouse()
    {
        Vector3 mouseVector;
        if (InputHelper.IsClickOrTouch(out mouseVector, true))
        {
            var block = GetBlockByPosition(mouseVector);
            if (block != null)
                block.RotateBlock();
        }
    }

    /// <summary>
    /// Вызывает обновление поля вручную
    /// </summary>
    public void ManualUpdate()
    {
        // Recorder and replayer advance by the frame time first, so whatever they do this frame
        // happens before input and logic run.
        _gameplayRecorder.Update(Time.deltaTime);

        if (_gameplayReplayer != null)
            _gameplayReplayer.Update(Time.deltaTime);

        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
                _blocks[i, j].TryToUpdateElectricAnim();

        // Input is read before the logic pass, so state changes made by a click are seen by
        // UpdateLogic in the same frame when IsNeedUpdate is set.
        HandleMouse();

        // The flag is cleared only after UpdateLogic, so the field is reconnected at most once per
        // frame however many times the flag was set.
        if (IsNeedUpdate)
        {
            UpdateLogic();

            IsNeedUpdate = false;
        }

        // Colors are refreshed last so they reflect the states that UpdateLogic has just set.
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
                _blocks[i, j].TryToUpdateBlockColor();
    }

    /// <summary>
    /// Обновляет логику взаимодействия блоков поля между собой
    /// </summary>
    private void UpdateLogic()
    {
        //сброс состояний
        for (int i = 0; i < RowCount; i++)
        {
            // Only Connected blocks are reset, so blocks already in WaitAnim, ElectricAnim or
            // AfterAnim keep their state across reconnects.
            for (int j = 0; j < ColumnCount; j++)
            {
                var block = _blocks[i, j];
                // Visited marks must be cleared before any flood fill, or ConnectBlock would stop
                // at blocks reached in an earlier frame.
                block.TempIsVisited = false;
                //снимаем коннект со всех блоков
                if (block.GetState() == BlockState.Connected)
                    block.ResetState();
            }
        }

        //соединяем
        BlockBehavior validBlock = null;
        // Chains can only begin in column 0 on a block that opens to the left edge; all starts
        // share the visited marks, so a block reached from one start is not walked again from
        // another.
        for (int i = 0; i < RowCount; i++)
        {
            var block = _blocks[i, 0];
            if (block.IsConnectionLeft())
                ConnectBlock(null, i, 0, ref validBlock);
        }

        //проверяем на коннекты
        for (int i = 0; i < RowCount; i++)
        {
            // A chain is complete when a block in the last column is Connected and opens to the
            // right edge.
            var rightColumnBlock = _blocks[i, ColumnCount - 1];
            if (rightColumnBlock.GetState() == BlockState.Connected && rightColumnBlock.IsConnectionRight())
            {
                // GetPathForDestroyingBlocks sets the list to null when the chain touches a block
                // already past its animation; such chains are not started.
                var path = new List<BlockBehavior>();
                GetPathForDestroyingBlocks(null, i, ColumnCount - 1, ref path);
                if (path != null)
                {
                    // Each complete chain found here starts its own StartAnim on its right-column
                    // block and raises the counter; the coroutine lowers it again after its delay.
                    _lineDestroyingPrepareCount++;
                    rightColumnBlock.StartCoroutine(StartAnim(path));
                }
            }
        }
    }

    /// <summary>
    /// Passes a parent's matched group on to a newly connected neighbour, so blocks that join a
    /// chain already being animated are swept into it. An AfterAnim parent makes the block try to
    /// send its bonus to the score and then steps it through WaitAnim, ElectricAnim and AfterAnim
    /// in one call. A WaitAnim or ElectricAnim parent only moves the block to WaitAnim, and a
    /// parent in any other state leaves it Connected.
    /// </summary>
    private void ApplyMachedBlockWhileConnectingBlock(BlockBehavior parentBlock, BlockBehavior currentBlock)
    {
        currentBlock.SetMachedBlocks(parentBlock.GetMachedBlocks());
        //добавляем блоку информацию о том, что его нужно уничтожить при завершении одной из цепочек
        if (parentBlock.GetState() == BlockState.AfterAnim)
        {
            currentBlock.TryFlyBonusToScore();
            currentBlock.SetState(BlockState.WaitAnim);
            currentBlock.SetState(BlockState.ElectricAnim);
            currentBlock.SetState(BlockState.AfterAnim);
        }
        else if (parentBlock.GetState() == BlockState.WaitAnim ||
                 parentBlock.GetState() == BlockState.ElectricAnim)
            currentBlock.SetState(BlockState.WaitAnim);
    }

    /// <summary>
    /// Depth-first flood fill from one cell in the order up, down, left, right. Neighbour indices
    /// are not range-checked here, so the IsConnected checks must be false at the field edges or
    /// the array access throws. The ref parameter is overwritten with the cell of every call, so
    /// after the four neighbour calls trueConnectedBlock holds the last neighbour tried, even one
    /// that returned early.
    /// </summary>
    private void ConnectBlock(BlockBehavior parentBlock, int row, int column, ref BlockBehavior currentBlock)
    {
        currentBlock = _blocks[row, column];
        // Rotating and Generating blocks stop the fill and are left unvisited; the visited mark
        // ends cycles in the network.
        if (currentBlock.TempIsVisited || currentBlock.GetState() == BlockState.Rotating || currentBlock.GetState() == BlockState.Generating)
            return;
        currentBlock.TempIsVisited = true;
        // Only Normal blocks become Connected and red; blocks already animating are still walked
        // through, so the fill reaches blocks beyond them, but their own state is left alone.
        if (currentBlock.GetState() == BlockState.Normal)
        {
            currentBlock.SetBlockToColor(BlockColor.Red);
            currentBlock.SetState(BlockState.Connected);
            if (parentBlock != null && parentBlock.GetMachedBlocks() != null)
                ApplyMachedBlockWhileConnectingBlock(parentBlock, currentBlock);
        }

        BlockBehavior trueConnectedBlock = null;

        if (currentBlock.IsConnectedUp())
            ConnectBlock(currentBlock, row - 1, column, ref trueConnectedBlock);
        if (currentBlock.IsConnectedDown())
            ConnectBlock(currentBlock, row + 1, column, ref trueConnectedBlock);
        if (currentBlock.IsConnectedLeft())
            ConnectBlock(currentBlock, row, column - 1, ref trueConnectedBlock);
        if (currentBlock.IsConnectedRight())
            ConnectBlock(currentBlock, row, column + 1, ref trueConnectedBlock);

        // Covers the reverse direction: a block that got no group from its parent takes the group
        // of the last neighbour tried, if that neighbour has one.
        if (trueConnectedBlock != null && trueConnectedBlock.GetMachedBlocks() != null && currentBlock.GetMachedBlocks() == null)
            ApplyMachedBlockWhileConnectingBlock(trueConnectedBlock, currentBlock);
    }

    /// <summary>
    /// Lazy row-major scan of the whole grid that compares groups by reference; the result reflects
    /// block states at the time of enumeration.
    /// </summary>
    public IEnumerable<BlockBehavior> GetBlocksByMachedBlocks(MachedBlocks machedBlocks)
    {
        foreach (var block in _blocks)
            if (block.GetMachedBlocks() == machedBlocks)
                yield return block;
    }

    //анимация блоков линии, перед их уничтожением
    private System.Collections.IEnumerator StartAnim(List<BlockBehavior> initialPath)
    {
        // Fixed delay before the chain is checked; the counter stays raised for this whole time.
        yield return new WaitForSeconds(0.6f);

        // Lowered before the completion check so an aborted chain still releases its count.
        _lineDestroyingPrepareCount--;

        if (GetState() == GameplayState.GameComplete || GetState() == GameplayState.LevelComplete)
            yield break;

        // The field may have changed during the delay, so the chain is validated again; a null
        // result simply drops it.
        var resultPath = CheckPath(initialPath);

        // The new MachedBlocks is not kept here, so anything it does with the path happens in its
        // constructor.
        if (resultPath != null)
            new MachedBlocks(this, resultPath);
    }

    /// <summary>
    /// Overridable; without a Level it always reports Game, so chains are never aborted as
    /// complete.
    /// </summary>
    public virtual GameplayState GetState()
    {
        return _level == null ? GameplayState.Game : _level.LevelManager.GetState();
    }

    /// <summary>
    /// Decides whether a chain collected before the delay is still the same complete chain.
    /// initialPath[0] is the right-column block the walk started from, so the chain is rejected if
    /// that block no longer opens right, if any member is in WaitAnim or ElectricAnim, or if a
    /// fresh walk from it is not a subset of the old path. It also needs at least one old left-edge
    /// end and all old right-edge ends to survive; with right ends A and B recorded, rotating B
    /// away leaves one match out of two and returns null.
    /// </summary>
    private List<BlockBehavior> CheckPath(List<BlockBehavior> initialPath)
    {
        //берут строку от первого столбца, до последнего
        var anyBlock = initialPath[0];

        //есть блок, который сейчас в какой-то анимации
        var isAnimExists = false;

        if (anyBlock.IsConnectionRight())
        {
            // Edge ends are recorded only from Connected members; blocks in AfterAnim count toward
            // neither list nor the animation check.
            var leftConnections = new List<BlockBehavior>();
            var rightConnections = new List<BlockBehavior>();

            foreach (var block in initialPath)
            {
                if (block.GetState() == BlockState.Connected)
                {
                    if (block.Column == 0 && block.IsConnectionLeft())
                        leftConnections.Add(block);

                    if (block.Column == ColumnCount - 1 && block.IsConnectionRight())
                        rightConnections.Add(block);
                }
                else if (block.GetState() == BlockState.WaitAnim || block.GetState() == BlockState.ElectricAnim)
                    isAnimExists = true;
            }

            // A member still in WaitAnim or ElectricAnim means part of the chain is still
            // animating, so the chain is not matched now.
            if (isAnimExists) return null;

            var newPath = new List<BlockBehavior>();

            GetPathForDestroyingBlocks(null, anyBlock.Row, anyBlock.Column, ref newPath);

            // A null walk means the chain now touches a block past its animation, as in UpdateLogic.
            if (newPath == null) return null;

            // Stays true only while every block of the new walk was also in the old path; old
            // blocks that the new walk misses do not make it false.
            var isNewPathIsCopy = true;
            var curLeftConnections = 0;
            var curRightConnections = 0;

            foreach (var block in newPath)
            {
                if (!initialPath.Contains(block))
                    isNewPathIsCopy = false;

                // Non-Connected members still count for the copy check but never as edge ends.
                if (block.GetState() != BlockState.Connected)
                    continue;

                if (block.Column == 0 && block.IsConnectionLeft() && leftConnections.Contains(block))
                    curLeftConnections++;

                if (block.Column == ColumnCount - 1 && block.IsConnectionRight() && rightConnections.Contains(block))
                    curRightConnections++;
            }

            // Left ends need only one survivor while right ends must all survive; the list
            // returned is the fresh walk, not the original.
            if (isNewPathIsCopy && curLeftConnections > 0 && curRightConnections > 0 && curRightConnections == rightConnections.Count)
                return newPath;
        }
        return null;
    }

    /// <summary>
    /// Collects every block reachable through connections, start block first, in depth-first order
    /// up, down, left, right, keeping only Connected, WaitAnim, ElectricAnim and AfterAnim blocks.
    /// Setting path to null is the abort signal: every pending call then returns at the first
    /// check, and the caller sees null.
    /// </summary>
    private void GetPathForDestroyingBlocks(BlockBehavior parentBlock, int row, int column, ref List<BlockBehavior> path)
    {
        if (path == null)
            return;

        var block = _blocks[row, column];

        // A Connected block next to one in AfterAnim aborts the whole walk; the first call has no
        // parent, so the start block never triggers this.
        if (parentBlock != null && parentBlock.GetState() == BlockState.Connected && block.GetState() == BlockState.AfterAnim)
        {
            path = null;
            return;
        }

        if (block.GetState() != BlockState.Connected &&
            block.GetState() != BlockState.WaitAnim &&
            block.GetState() != BlockState.ElectricAnim &&
            block.GetState() != BlockState.AfterAnim)
            return;

        // List membership guards against cycles; each check is linear in the path length.
        if (path.Contains(block))
            return;

        path.Add(block);

        if (block.IsConnectedUp())
            GetPathForDestroyingBlocks(block, row - 1, column, ref path);
        if (block.IsConnectedDown())
            GetPathForDestroyingBlocks(block, row + 1, column, ref path);
        if (block.IsConnectedLeft())
            GetPathForDestroyingBlocks(block, row, column - 1, ref path);
        if (block.IsConnectedRight())
            GetPathForDestroyingBlocks(block, row, column + 1, ref path);
    }

    public void PauseOn()
    {
        // TweetNano.IsPaused is a single static flag, so this pauses tweens everywhere, not just
        // on this field; PauseOff clears it the same way.
        TweetNano.IsPaused = true;
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
            {
                var block = _blocks[i, j];
                // Only blocks that have a bonus sprite carry an exSpriteAnimation to pause.
                if (block.SpriteBonus != null)
                    block.SpriteBonus.gameObject.GetComponent<exSpriteAnimation>().Pause();
            }
    }

    public void PauseOff()
    {
        TweetNano.IsPaused = false;
        for (int i = 0; i < RowCount; i++)
            for (int j = 0; j < ColumnCount; j++)
            {
                var block = _blocks[i, j];
                if (block.SpriteBonus != null)
                    block.SpriteBonus.gameObject.GetComponent<exSpriteAnimation>().Resume();
            }
    }

    /// <summary>
    /// Row and column pair produced by GetRowAndColumnByPosition; either value may lie outside the
    /// grid.
    /// </summary>
    private struct RowAndColumnStruct
    {
        public int Row;
        public int Column;

        public RowAndColumnStruct(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public override string ToString()
        {
            return String.Format("Row = {0}; Column = {1}", Row, Column);
        }
    }
}
