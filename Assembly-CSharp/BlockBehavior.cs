using UnityEngine;

/// <summary>
/// One cell of the board: its image, rotation, colour, state and spark animation.
/// <para>Sides are 0 up, 1 right, 2 down, 3 left; an image side s faces (s + rotationCount) % 4.</para>
/// </summary>
public class BlockBehavior : MonoBehaviour
{
    private const float ScaleUpDuration = 0.3f;

    // Open sides of the image (bit per side), by blockImageIndex: 1 corner (left, down),
    // 2 straight (left, right), 3 T (left, right, down).
    private static readonly int[] ImageSides = { 0, (1 << 3) | (1 << 2), (1 << 3) | (1 << 1), (1 << 3) | (1 << 2) | (1 << 1) };

    private BlockController _controller;
    private int _row;
    private int _column;
    private bool _tempIsVisited;
    private BlockState _state;
    private BlockColor _color;
    private bool _isBonus;
    private bool _isFixed;
    private bool _isEmpty;
    private int _blockImageIndex;
    private int _rotationCount;
    private MachedBlocks _machedBlocks;
    private BonusBehavior _spriteBonus;
    private SpriteWrapperBase _sprite;
    private LocalAnimationSprite _sparkAnim;

    // What the sprite shows now, so it is changed only when needed.
    private int _shownFrameIndex = -1;
    private int _shownRotationCount = -1;

    public void Initialize(BlockController controller, int row, int column)
    {
        _controller = controller;
        _row = row;
        _column = column;
        _sprite = PlatformDependent.CreateSprite(gameObject);
        var spark = SpriteHelper.GetChild(gameObject, "Spark");
        spark.SetVisible(false);
        _sparkAnim = new LocalAnimationSprite(PlatformDependent.CreateSprite(spark));
    }

    public int Row
    {
        get { return _row; }
    }

    public int Column
    {
        get { return _column; }
    }

    /// <summary>
    /// Mark of the connection walk.
    /// </summary>
    public bool TempIsVisited
    {
        get { return _tempIsVisited; }
        set { _tempIsVisited = value; }
    }

    /// <summary>
    /// The bonus sprite waiting on this block, or null.
    /// </summary>
    public BonusBehavior SpriteBonus
    {
        get { return _spriteBonus; }
    }

    public BlockState GetState()
    {
        return _state;
    }

    public void SetState(BlockState state)
    {
        _state = state;
    }

    public void ResetState()
    {
        _state = BlockState.Normal;
        _color = BlockColor.Blue;
    }

    public void SetBlockToColor(BlockColor color)
    {
        _color = color;
    }

    public MachedBlocks GetMachedBlocks()
    {
        return _machedBlocks;
    }

    public void SetMachedBlocks(MachedBlocks machedBlocks)
    {
        _machedBlocks = machedBlocks;
    }

    public BlockInfo GetBlockInfo()
    {
        return new BlockInfo(_row, _column, _isBonus, _isFixed, _isEmpty, _blockImageIndex, _rotationCount);
    }

    public static int GenerateBlockIndex()
    {
        return Random.Range(1, 4);
    }

    public static int GenerateRotationCount()
    {
        return Random.Range(0, 4);
    }

    public void SetProperties(bool isBonus, bool isFixed, bool isEmpty, int blockImageIndex, int rotationCount)
    {
        _isBonus = isBonus;
        _isFixed = isFixed;
        _isEmpty = isEmpty;
        _blockImageIndex = blockImageIndex;
        _rotationCount = rotationCount;
        ResetState();

        DestroyBonusSprite();
        var level = _controller.Level;
        if (isBonus && level != null)
        {
            _spriteBonus = level.CreateBonusSprite(_sprite.Position);
            level.StartCoroutine(level.BonusSpriteFirstUpdate(_spriteBonus.Sprite));
        }

        _controller.IsNeedUpdate = true;
    }

    /// <summary>
    /// New random image and rotation; the block may scale up from nothing, taking no part in chains meanwhile.
    /// </summary>
    public void Generate(bool isFixed, bool isBonus, bool isEmpty = false)
    {
        SetProperties(isBonus, isFixed, isEmpty, GenerateBlockIndex(), GenerateRotationCount());

        if (!_controller.IsBlockNeedToScaleUp)
            return;

        _state = BlockState.Generating;
        _sprite.Scale = 0;
        StartCoroutine(TweetNano.To(ScaleUpDuration, delegate
        {
            _state = BlockState.Normal;
            _controller.IsNeedUpdate = true;
        }, 0f, 1f, delegate(float value) { _sprite.Scale = value; }, null, true));
    }

    /// <summary>
    /// Turns the block 90 degrees clockwise; false when it cannot turn now.
    /// </summary>
    public bool RotateBlock()
    {
        if (_isFixed || _isEmpty || (_state != BlockState.Normal && _state != BlockState.Connected))
            return false;

        _state = BlockState.Rotating;
        _controller.GameplayRecorder.AddRecordRotateBlock(_row, _column);

        var from = -90f * _rotationCount;
        StartCoroutine(TweetNano.To(_controller.BlockRotatingDuration, delegate
        {
            _rotationCount = (_rotationCount + 1) % 4;
            ResetState();
            _controller.IsNeedUpdate = true;
        }, from, from - 90f, delegate(float value) { _sprite.Rotation = value; }, null, true));
        return true;
    }

    public void TryToUpdateBlockColor()
    {
        var frameIndex = _isEmpty
            ? BlockSettingsHolder.Inst().GetBlockNoneFrameIndex()
            : BlockSettingsHolder.Inst().GetBlockFrameIndex(_color, _blockImageIndex - 1, _isFixed);
        if (frameIndex != _shownFrameIndex)
        {
            _sprite.FrameIndex = frameIndex;
            _shownFrameIndex = frameIndex;
        }

        if (_rotationCount != _shownRotationCount)
        {
            _sprite.Rotation = -90f * _rotationCount;
            _shownRotationCount = _rotationCount;
        }
    }

    private bool IsOpen(int side)
    {
        return !_isEmpty && (ImageSides[_blockImageIndex] & (1 << ((side - _rotationCount + 4) % 4))) != 0;
    }

    private bool IsConnected(int side, int row, int column)
    {
        var neighbour = _controller.GetBlockAt(row, column);
        return IsOpen(side) && neighbour != null && neighbour.IsOpen((side + 2) % 4);
    }

    public bool IsConnectionLeft()
    {
        return IsOpen(3);
    }

    public bool IsConnectionRight()
    {
        return IsOpen(1);
    }

    public bool IsConnectedUp()
    {
        return IsConnected(0, _row - 1, _column);
    }

    public bool IsConnectedRight()
    {
        return IsConnected(1, _row, _column + 1);
    }

    public bool IsConnectedDown()
    {
        return IsConnected(2, _row + 1, _column);
    }

    public bool IsConnectedLeft()
    {
        return IsConnected(3, _row, _column - 1);
    }

    /// <summary>
    /// Starts the spark entering from the given board side; only a block waiting for it starts.
    /// </summary>
    public bool ElectricAnim(int fromSide)
    {
        if (_state != BlockState.WaitAnim)
            return false;

        _state = BlockState.ElectricAnim;
        _sparkAnim.Sprite.gameObject.SetVisible(true);
        BlockSettingsHolder.Inst().PlayTokAnimation(_sparkAnim, _blockImageIndex - 1, (fromSide - _rotationCount + 4) % 4);
        return true;
    }

    /// <summary>
    /// Steps the spark; when it is over the power goes on to the neighbours.
    /// </summary>
    public void TryToUpdateElectricAnim()
    {
        if (_state != BlockState.ElectricAnim)
            return;

        _sparkAnim.Update(Time.deltaTime);
        if (_sparkAnim.State != LocalAnimationState.AnimatingEnd)
            return;

        _state = BlockState.AfterAnim;
        _sparkAnim.Sprite.gameObject.SetVisible(false);
        TryFlyBonusToScore();
        GetMachedBlocks().AnimNext(this);
    }

    /// <summary>
    /// Sends the bonus (if any) to the score, once.
    /// </summary>
    public void TryFlyBonusToScore()
    {
        if (_spriteBonus == null)
            return;

        AddBonusAnim.Fly(_controller.Level, _spriteBonus);
        _spriteBonus = null;
    }

    private void DestroyBonusSprite()
    {
        if (_spriteBonus == null)
            return;

        Object.Destroy(_spriteBonus.gameObject);
        _spriteBonus = null;
    }

    public void Destroy()
    {
        DestroyBonusSprite();
        Object.Destroy(gameObject);
    }
}
