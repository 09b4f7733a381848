/// <summary>
/// Holds the cell's index, which PuzzleCellItem passes to PuzzleModel.cellName to pick a texture.
/// </summary>
public class PuzzleCellData
{
    public int index;
}
