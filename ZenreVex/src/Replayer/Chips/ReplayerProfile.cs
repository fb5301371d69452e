using System.Collections.Generic;

namespace ZenreVex.Replayer.Chips
{
    // How the replayer stacks chips: the chip values with their colours, at most so many heaps in
    // front of a seat and so many chips in a heap.
    public class ReplayerProfile
    {
        public List<ReplayerChip> Chips { get; set; } = new List<ReplayerChip>
        {
            new ReplayerChip(0.01, "#B0B0B0"),
            new ReplayerChip(0.05, "#E04040"),
            new ReplayerChip(0.25, "#3070E0"),
            new ReplayerChip(1, "#F0F0F0"),
            new ReplayerChip(5, "#D03030"),
            new ReplayerChip(25, "#30A040"),
            new ReplayerChip(100, "#303030"),
            new ReplayerChip(500, "#8040C0"),
            new ReplayerChip(1000, "#E0C030"),
            new ReplayerChip(5000, "#E08030")
        };

        public int MaxChipHeapsInBet { get; set; } = 4;

        public int MaxChipsInHeap { get; set; } = 10;
    }

    public class ReplayerChip
    {
        public ReplayerChip(double value, string color)
        {
            Value = value;
            Color = color;
        }

        public double Value { get; }

        public string Color { get; }
    }
}
