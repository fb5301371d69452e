/*
 * Keeps the user's notes on players. PlayerNotesProvider loads a player's notes from a protobuf
 * file the first time they are asked for, then caches that one PlayerNotes object per nickname and
 * room, so later reads and additions share it. Adding a note appends it to the list, rewrites the
 * player's whole file and then publishes NotesOnStatSaved with the updated notes. The cache and
 * every save run under a lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Microsoft.Practices.Prism.Events;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    // A note the user wrote on a player, on one of his stats (FilterId) or on the player (0).
    [ProtoContract]
    public class Note
    {
        [ProtoMember(1)]
        public int FilterId;

        [ProtoMember(2)]
        public string Text;

        [ProtoMember(3)]
        public DateTime Date;
    }

    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public List<Note> Notes = new List<Note>();

        /// <summary>
        /// The stats that carry at least one note. Player notes (FilterId 0) are left out and
        /// duplicates collapse, so two notes on stat 5 give just {5}.
        /// </summary>
        public HashSet<int> GetFilterIdsWithNotes()
        {
            return new HashSet<int>(Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId));
        }
    }

    // Players' notes, one file per player in the data folder's Notes folder.
    public class PlayerNotesProvider
    {
        private readonly Dictionary<NicknameRoom, PlayerNotes> _notes = new Dictionary<NicknameRoom, PlayerNotes>();

        public PlayerNotes GetNotes(NicknameRoom player)
        {
            lock (_notes)
            {
                // A load that yields null caches an empty PlayerNotes, which the first AddNote
                // then writes to disk.
                if (!_notes.TryGetValue(player, out var notes))
                    _notes.Add(player, notes = new SaveLoadObjectProto().LoadObject<PlayerNotes>(GetPath(player)) ?? new PlayerNotes());
                return notes;
            }
        }

        public void AddNote(NicknameRoom player, int filterId, string text)
        {
            var notes = GetNotes(player);
            lock (_notes)
            {
                notes.Notes.Add(new Note { FilterId = filterId, Text = text, Date = DateTime.Now });
                // The Notes folder is created on demand before the first file is written into it.
                DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(GetPath(player)));
                new SaveLoadObjectProto().SaveObject(GetPath(player), notes);
            }
            Workflow.EventAggregator.GetEvent<NotesOnStatSaved>().Publish(new NotesOnStatSavedArgs { FilterId = filterId, Player = player, PlayerNotes = notes });
        }

        private static string GetPath(NicknameRoom player)
        {
            return Path.Combine(DirectoryHelper.DataDirectory, "Notes", SavingByNameIdService.GetFileName(player.Nickname, (int)player.Room, ".notes"));
        }
    }

    public class NotesOnStatSaved : CompositePresentationEvent<NotesOnStatSavedArgs>
    {
    }

    public class NotesOnStatSavedArgs
    {
        public int FilterId { get; set; }

        public NicknameRoom Player { get; set; }

        public PlayerNotes PlayerNotes { get; set; }
    }
}
