using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer.Chips
{
    public static class ChipHelper
    {
        // The fewest chips that make the amount, biggest first; what is left below the smallest
        // chip is not shown.
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> chips)
        {
            var result = new List<ReplayerChip>();
            foreach (var chip in chips.OrderByDescending(x => x.Value))
            {
                while (amount >= chip.Value - 1e-9)
                {
                    result.Add(chip);
                    amount -= chip.Value;
                }
            }
            return result;
        }

        // One heap per chip value, a heap of more than maxChipsInHeap chips being split; the
        // heaps of the biggest chips are shown when there are more than maxHeaps.
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            return chips.GroupBy(x => x)
                .SelectMany(group => group.Select((chip, i) => new { chip, heap = i / maxChipsInHeap })
                    .GroupBy(x => x.heap, x => x.chip)
                    .Select(heap => heap.ToList()))
                .Take(maxHeaps)
                .ToList();
        }
    }
}
