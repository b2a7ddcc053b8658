using System.Windows.Controls.Primitives;

namespace UnifiedUI.Controls
{
    /// <summary>
    /// The sides a pop-up can open on. Each value equals the PlacementMode member of the same
    /// name, since PopUpButton casts one to the other.
    /// </summary>
    public enum PopUpPlacementMode
    {
        Bottom = (int)PlacementMode.Bottom,
        Right = (int)PlacementMode.Right,
        Left = (int)PlacementMode.Left,
        Top = (int)PlacementMode.Top
    }
}
