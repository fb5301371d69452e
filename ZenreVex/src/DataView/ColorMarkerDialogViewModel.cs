namespace ZenreVex.DataView
{
    // The main popup's choice of a player's colour marker. No marker is chosen from a popup in
    // this version: MainPopupViewModel.ColorMarkerDialog stays null.
    public class ColorMarkerDialogViewModel
    {
    }
}
