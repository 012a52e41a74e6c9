/*
 * Lazily created singleton that maps blocks to exSprite atlas frame indexes, looked up once and
 * then served during play. InitFrameIndexes must run first: it resolves named frames for every
 * colour, fixed state and image variant into _frameIndexes, stores the empty-block frame and loads
 * the tok animation frame lists into _tokFrameIndexes. GetBlockFrameIndex and PlayTokAnimation
 * then read only those tables. The other private helpers cut or pad atlas textures pixel by pixel
 * and write them out as PNG files.
 */
using System.Linq;
using UnityEngine;

public class BlockSettingsHolder
{
    private static BlockSettingsHolder _inst;
    private bool _isInited;
    /// <summary>
    /// Frame index of the "kub_none" element; it is meaningful only after InitFrameIndexes has run.
    /// </summary>
    private int _kubNoneFrameIndex;

    // color, isFixed, blockImageIndex
    private readonly int[,,] _frameIndexes = new int[2, 2, 4];

    // blockImageIndex, fromWhat
    private readonly int[,][] _tokFrameIndexes = new int[3, 4][];

    /// <summary>
    /// Creates the instance on first call and returns the same one afterwards, so the tables filled
    /// once by InitFrameIndexes are shared by every caller.
    /// </summary>
    public static BlockSettingsHolder Inst()
    {
        return _inst ?? (_inst = new BlockSettingsHolder());
    }

    public int GetBlockNoneFrameIndex()
    {
        return _kubNoneFrameIndex;
    }

    /// <summary>
    /// Turns a normalised UV value into a pixel position, e.g. 0.25 on a 512-wide texture gives
    /// 128.
    /// </summary>
    private int GetPixelFromTexture(float value, float totalWidth)
    {
        return Mathf.RoundToInt(value * totalWidth);
    }

    /// <summary>
    /// Copies the inclusive range y1..y2 of one column onto another column of the same texture;
    /// CopyPixelRow does the same along a row.
    /// </summary>
    private void CopyPixelColumn(Texture2D texture, int xSource, int xDestination, int y1, int y2)
    {
        for(int y = y1; y <= y2; y++)
        {
            texture.SetPixel(xDestination, y, texture.GetPixel(xSource, y));
        }
    }

    private void CopyPixelRow(Texture2D texture, int ySource, int yDestination, int x1, int x2)
    {
        for (int x = x1; x <= x2; x++)
        {
            texture.SetPixel(x, yDestination, texture.GetPixel(x, ySource));
        }
    }

    /// <summary>
    /// Grows each element outward by one pixel on every side, copying its edge pixels, so sampling
    /// at a border does not pull colour from a neighbouring element. The columns are padded first,
    /// and the rows then span x1-1..x1+width, so the corners get filled too.
    /// </summary>
    private void CreateExtrudedPngFromAtlas(exAtlas atlas)
    {
        Texture2D tex = new Texture2D(atlas.texture.width, atlas.texture.height);
        tex.SetPixels(atlas.texture.GetPixels());

        foreach (var element in atlas.elements)
        {
            int x1 = GetPixelFromTexture(element.coords.x, tex.width);
            int y1 = GetPixelFromTexture(element.coords.y, tex.height);
            int width = GetPixelFromTexture(element.coords.width, tex.width);
            int height = GetPixelFromTexture(element.coords.height, tex.height);

            // Only elements whose pixel size in the atlas equals their original size are padded;
            // any other element is left unchanged.
            if (width == element.originalWidth && height == element.originalHeight)
            {
                CopyPixelColumn(tex, x1, x1 - 1, y1, y1 + height);
                CopyPixelColumn(tex, x1 + width - 1, x1 + width, y1, y1 + height);
                CopyPixelRow(tex, y1, y1 - 1, x1 - 1, x1 + width);
                CopyPixelRow(tex, y1 + height - 1, y1 + height, x1 - 1, x1 + width);
            }
        }

        TextureHelper.SaveAsPng(tex, "C:\\GameplayAtlas.png");
        Object.DestroyImmediate(tex);
    }

    /// <summary>
    /// Cuts a horizontal strip into frameCount images oneImageWidth pixels wide; frame q reads
    /// columns from q*oneImageWidth, e.g. width 40 and q = 2 reads columns 80..119. Columns past
    /// the atlas edge are skipped and stay transparent, because the result was first filled with
    /// default (0,0,0,0) colours.
    /// </summary>
    private void DivideOneAtlas(string fileName, int frameCount, int oneImageWidth)
    {
        Texture2D atlas = TextureHelper.LoadFromTextures(fileName);
        atlas.filterMode = FilterMode.Point;

        for (int q = 0; q < frameCount; q++)
        {
            Texture2D resultTexture = new Texture2D(oneImageWidth, atlas.height)
            {
                filterMode = FilterMode.Point
            };
            resultTexture.SetPixels(new Color[oneImageWidth * atlas.height]);

            for (int x = 0; x < oneImageWidth; x++)
            {
                var x2 = q*oneImageWidth + x;
                if (x2 >= atlas.width)
                {
                    continue;
                }
                for (int y = 0; y < atlas.height; y++)
                {
                    resultTexture.SetPixel(x, y, atlas.GetPixel(x2, y));
                }
            }

            TextureHelper.SaveAsPng(resultTexture, string.Format("C:\\_temp\\{0}_{1}.png", fileName, q));

            Object.DestroyImmediate(resultTexture);
        }
    }

    /// <summary>
    /// Looks up frames named blockName-N for every N from indexFrom to indexTo inclusive, in order,
    /// e.g. ("b1", 3, 9) gives seven lookups, b1-3 through b1-9.
    /// </summary>
    private int[] LoadTokFrameIndexes(exAtlas container, string blockName, int indexFrom, int indexTo)
    {
        return Enumerable.Range(indexFrom, indexTo - indexFrom + 1)
            .Select(frameNumber => container.GetIndexByName(string.Format("{0}-{1}", blockName, frameNumber)))
            .ToArray();
    }

    /// <summary>
    /// Only the first call does anything; a later call with another container keeps the indexes
    /// taken from the first one.
    /// </summary>
    public void InitFrameIndexes(GameObject blockPrefab, exAtlas container)
    {
        if (_isInited)
        {
            return;
        }

        _isInited = true;

        string[] kubBlue = new[] { "kub_blue_01", "kub_blue_02", "kub_blue_03", "kub_blue_04" };
        string[] kubRed = new[] { "kub_01_1", "kub_02_1", "kub_03_1", "kub_04_1" };
        // Fixed blocks have only three named variants; the fourth slot looks up an empty name and
        // stores whatever index comes back.
        string[] kubFixedBlue = new[] { "kub_fixed_blue_01", "kub_fixed_blue_02", "kub_fixed_blue_03", string.Empty };
        string[] kubFixedRed = new[] { "kub_fixed_01", "kub_fixed_02", "kub_fixed_03", string.Empty };

        // Incrementing the enum steps from Blue (1) to Red (2), which works because the two values
        // are consecutive.
        for (var color = BlockColor.Blue; color <= BlockColor.Red; color++)
        {
            for (var isFixed = 0; isFixed <= 1; isFixed++)
            {
                for (var j = 0; j < 4; j++)
                {
                    string[] array = color == BlockColor.Blue && isFixed == 0
                        ? kubBlue
                        : color == BlockColor.Red && isFixed == 0
                            ? kubRed
                            : color == BlockColor.Blue && isFixed == 1 ? kubFixedBlue : kubFixedRed;
                    var index = container.GetIndexByName(array[j]);
                    // Colour is shifted down by one to index from 0, e.g. Red, fixed, j = 2 is
                    // stored at [1,1,2] with the index of kub_fixed_03.
                    _frameIndexes[(int)color - 1, isFixed, j] = index;
                }
            }
        }

        _kubNoneFrameIndex = container.GetIndexByName("kub_none");

        // Only seven of the twelve [image, fromWhat] slots are filled, and the rest stay null; b3
        // with fromWhat 2 has eight frames (17..24), and every other list has seven.
        _tokFrameIndexes[0, 3] = LoadTokFrameIndexes(container, "b1", 3, 9);
        _tokFrameIndexes[0, 2] = LoadTokFrameIndexes(container, "b1", 10, 16);
        _tokFrameIndexes[1, 3] = LoadTokFrameIndexes(container, "b2", 3, 9);
        _tokFrameIndexes[1, 1] = LoadTokFrameIndexes(container, "b2", 10, 16);
        _tokFrameIndexes[2, 3] = LoadTokFrameIndexes(container, "b3", 3, 9);
        _tokFrameIndexes[2, 1] = LoadTokFrameIndexes(container, "b3", 10, 16);
        _tokFrameIndexes[2, 2] = LoadTokFrameIndexes(container, "b3", 17, 24);
    }

    /// <summary>
    /// Horizontal correction for each image variant, used when placing the tok animation; any
    /// variant other than 0..2 raises an assertion and returns 0.
    /// </summary>
    private int GetTokXOffsetFromTopLeft(int blockImageIndex)
    {
        switch (blockImageIndex)
        {
            case 0:
                return 8;
            case 1:
                return 8;
            case 2:
                return 9;
            default:
                Logger.Assert(false, "!!!");
                return 0;
        }
    }

    /// <summary>
    /// Plays the frame list for this image variant and fromWhat, then offsets the sprite from its
    /// current element's size. For example, an element 60 wide with variant 2 gets x = (60 - 40.32)
    /// * 0.5 - 9 = 0.84.
    /// </summary>
    public void PlayTokAnimation(LocalAnimationSprite animationSprite, int blockImageIndex, int fromWhat)
    {
        var frameIndexes = _tokFrameIndexes[blockImageIndex, fromWhat];
        if (frameIndexes == null)
        {
            Logger.Assert(frameIndexes != null, "!!!");
        }
        animationSprite.InitAnimation(frameIndexes, 55);
        animationSprite.StartAnimation();

        var ex2dSprite = animationSprite.Sprite.GetEx2dSprite();
        var element = ex2dSprite.GetCurrentElement();

        // The y offset is the negated half-difference of the height, with no per-variant
        // correction.
        ex2dSprite.offset = new Vector2((element.originalWidth - 40.32f) * 0.5f - GetTokXOffsetFromTopLeft(blockImageIndex), -(element.originalHeight - 40.32f) * 0.5f);

    }

    /// <summary>
    /// Reads the table filled by InitFrameIndexes; a stored -1 is logged as an error but still
    /// returned to the caller unchanged.
    /// </summary>
    public int GetBlockFrameIndex(BlockColor color, int blockImageIndex, bool isFixed)
    {
        var result = _frameIndexes[(int)color - 1, isFixed ? 1 : 0, blockImageIndex];
        if (result == -1)
        {
            Logger.LogError("NOOO");
        }
        return result;
    }
}
