/// <summary>
/// Block colours numbered from 1; BlockSettingsHolder subtracts 1 to index its table.
/// </summary>
public enum BlockColor
{
    Blue = 1,
    Red = 2
}
