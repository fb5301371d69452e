/*
 * Appends hand histories to one text file per room, date and table under Directory, creating the
 * folder before writing.
 */
using System;
using Common;
using CalsaLiaLive.LiveActions;

namespace ZenreVex.Live
{
    public class LiveHhSaver : ILiveHandsSaver
    {
        public string Directory;

        public void SaveLiveHh(string hh, DateTime datePlayed, string tableName, string roomName)
        {
            string path = $"{Directory}\\{GetFileName(hh, datePlayed, tableName, roomName)}";
            DirectoryHelper.CreateIfNotExists(path.GetDirFromPath());

            // Later hands in an existing file are separated by a blank line; the first hand is
            // written without one.
            if (System.IO.File.Exists(path))
                System.IO.File.AppendAllText(path, Environment.NewLine + Environment.NewLine + hh);
            else
                System.IO.File.AppendAllText(path, hh);
        }

        private static string GetFileName(string fileText, DateTime date, string tableName, string roomName)
        {
            // Month and day are not zero-padded, so March 5 gives folders 3 and 5.
            return $"{roomName}\\{date.Year}\\{date.Month}\\{date.Day}\\{tableName}.txt";
        }
    }
}
