using System;
using Common;

namespace ZenreVex.Common {
	[Serializable]
	[ProtoBuf.ProtoContract]
	public class ConfigWindowsPositions : SingleFileObject<ConfigWindowsPositions>
    {
		/// <summary>
		/// Lazily loaded singleton; the getter is not synchronized.
		/// </summary>
		private static ConfigWindowsPositions instance;

		[ProtoBuf.ProtoMember(1)]
		public SerializableDictionary<string, string> Placements = new SerializableDictionary<string, string>();

        public static ConfigWindowsPositions I
        {
            get { return instance ?? (instance = new ConfigWindowsPositions().Load()); }
        }

		public string GetPlacement(string wndTitle)
		{
			// Placement strings are keyed by window title, so windows sharing a title share a
			// placement.
			return Placements.GetValue(wndTitle);
		}

		public void SetPlacement(string wndTitle, string placement)
		{
			Placements.AddOrSet(wndTitle, placement);
		}
	}
}
