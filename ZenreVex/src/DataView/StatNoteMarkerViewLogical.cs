/*
 * Shows a 5 by 5 rectangle marker that ignores hit testing, in the configured marker brush.
 * GetRootView builds the rectangle, applies the shared properties and subscribes a handler to
 * NotesOnStatSaved. When notes are saved, the handler shows or collapses the marker depending on
 * whether those notes still contain one for this marker's filter. Player and FilterId must be set
 * before a save arrives, because they decide which events apply.
 */
namespace ZenreVex.DataView;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Shapes;
using global::Common;
using static global::Common.Workflow;
using Config;
using DataModel;
using Poker;

public class StatNoteMarkerViewLogical : FrameworkElementLogical
{
    private NicknameRoom player;
    public NicknameRoom Player
    {
        get
        {
            return player;
        }
        set
        {
            player = value;
        }            
    }

    public int FilterId;

    // Kept here: the event holds its handlers weakly, and the marked text holds this logical.
    private Action<NotesOnStatSavedArgs> _onNotesOnStatSaved;

    public override FrameworkElement GetRootView()
    {
        var rect = new Rectangle
        {
            Fill = BrushCache.Default.GetBrush(ConfigNotes.I.StatNoteMarkerBrush),
            Width = 5, Height = 5,
            IsHitTestVisible = false
        };
            
        SetProperties(rect);
            
        _onNotesOnStatSaved = x =>
        {
            // Saves for another player or filter leave the marker alone; a matching save with no
            // note of this filter collapses it.
            if (x.FilterId == FilterId && Equals(x.Player, Player))
                rect.Visibility = x.PlayerNotes.Notes.Any(IsNoteOfFilter) ? 
                    Visibility.Visible : 
                    Visibility.Collapsed;
        };
        EventAggregator.GetEvent<NotesOnStatSaved>().Subscribe(_onNotesOnStatSaved);

        return rect;
    }

    private bool IsNoteOfFilter(Note note)
    {
        return note.FilterId == FilterId;
    }
}
