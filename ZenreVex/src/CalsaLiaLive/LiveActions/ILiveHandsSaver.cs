/*
 * Stores one hand-history text with its date, table and room.
 */
using System;

namespace CalsaLiaLive.LiveActions
{
    public interface ILiveHandsSaver
    {
        void SaveLiveHh(string hh, DateTime datePlayed, string tableName, string roomName);
    }
}
