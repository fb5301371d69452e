/*
 * Checks whether a player's statistics fall inside every requested stat range for one room and
 * game type, using the statistics the caller passes or, if none, ones fetched from a shared cache.
 * CheckFilterResult holds one player's opportunity, player and matched action.
 */
using System.Collections.Generic;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
  /// <inheritdoc />
  public class ActionHitsRanges : IActionHitsStatRanges
  {
    /// <inheritdoc />
    public bool Hits(string nickname, List<FilterStatRange> statRanges, Poker.Rooms room, GameTypeOption gameTypeOption, PlayerStatisticsData psd)
    {
      // An empty range list matches any player, even one with no statistics, because it returns
      // before any lookup.
      if (statRanges.Count == 0)
      {
        return true;
      }

      if (psd == null)
      {
        // The cache lookup is keyed by nickname and room only.
        psd = global::Common.Workflow.Get<PsdCache>().GetPsd(new Poker.NicknameRoom { Nickname = nickname, Room = room });
      }

      if (psd == null)
      {
        return false;
      }

      foreach (var range in statRanges)
      {
        var statData = psd.GetStatDataFull(range.FilterId, gameTypeOption.Id);
        // Ranges combine as AND: a stat missing for this game type counts as a miss, so the first
        // failing range ends the check.
        if (statData == null || !StatRangesHelper.HitsStatsRange(range, statData.StatValue))
        {
          return false;
        }
      }

      return true;
    }
  }

  /// <summary>
  /// Контейнер для хранения результата проверки фильтра для конкретного игрока
  /// </summary>
  public class CheckFilterResult
  {
    /// <summary>
    /// Возможность
    /// </summary>
    public HitCaseOpp HitCaseOpp;
    /// <summary>
    /// Игрок
    /// </summary>
    public PlayerInHand PlayerInHand;
    /// <summary>
    /// Действие в возможности
    /// </summary>
    public ActionInHand HitedAction;
  }
}
