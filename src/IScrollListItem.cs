using UnityEngine;

/// <summary>
/// A row of a ScrollList. Draw runs inside a GUI group on the row's slot; rect is the slot in
/// that group's coordinates.
/// </summary>
public interface IScrollListItem
{
    void Draw(Rect rect);
}
