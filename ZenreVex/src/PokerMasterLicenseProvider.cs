using System;
using ClientServerCommon;
using Common;
using ZenreVex.ParseAndProcess;
using CalsaLiaLive.LiveActions;

namespace ZenreVex
{
  /// <summary>
  /// Класс отвечает за расчет вхождения раздачи в лицензия.
  /// Вычисляет на основании последней лицензионной информации
  /// </summary>
  public class PokerMasterLicenseProvider
  {
    /// <summary>
    /// Последний присланный ответ о лицензиях
    /// </summary>
    public static PokerMasterLicenseAnswer PokerMasterLicenseAnswer;

    /// <summary>
    /// Входит ли раздача в лицензию и акцивыный ли в данный момент лицензиус триал
    /// </summary>
    /// <param name="liveHand"></param>
    /// <param name="license"></param>
    /// <param name="trial"></param>
    /// <returns></returns>
    public static bool IsHudAllowed(LiveHandActions liveHand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
      if (liveHand == null)
      {
        throw new ArgumentNullException(nameof(liveHand));
      }

      // Tournament hands always get the overlay, whatever the license or trial.
      if (liveHand.StartHandLive.IsTourney)
      {
        return true;
      }

      if (trial != null && trial.IsActive)
      {
        return true;
      }

      // With a straddle, the straddle amount replaces the big blind as the stake compared against
      // the license limit.
      var maxBb = liveHand.StartHandLive.HasStraddle ? liveHand.StartHandLive.Straddle : liveHand.StartHandLive.BBAmount;

      if (license != null)
      {
        // int.MaxValue marks an unlimited license, so any stake passes.
        return license.NlCashMaxBb == int.MaxValue ? true : maxBb <= license.NlCashMaxBb;
      }

      return false;
    }

    /// <summary>
    /// Входит ли раздача в лицензию и акцивыный ли в данный момент лицензиус триал
    /// </summary>
    /// <param name="liveHand"></param>
    /// <param name="license"></param>
    /// <param name="trial"></param>
    /// <returns></returns>
    public static bool IsHhSavingAllowed(LiveHandActions liveHand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
      if (liveHand == null)
      {
        throw new ArgumentNullException(nameof(liveHand));
      }

      // A trial opens saving only if it is active and also allows manual mining.
      if (trial != null && trial.IsActive && trial.IsManualMiningAllowed)
      {
        return true;
      }

      // Hands the hero played are always saved, even with no license.
      if (liveHand.StartHandLive.HasHero)
      {
        return true;
      }

      if (license != null)
      {
        return license.IsManualMiningEnabled;
      }

      return false;
    }

    /// <summary>
    /// Разрешен ли импорт раздач с лицензией и с учетом триалки
    /// </summary>
    /// <param name="license"></param>
    /// <param name="trial"></param>
    /// <returns></returns>
    public static bool IsMiningImportAllowed(PokerMasterSubscriptionInfo license, PokerMasterSubscriptionInfo trial)
    {
      // Only the license decides; the trial argument has no effect on the result.
      return license != null && license.IsManualMiningEnabled;
    }

    /// <summary>
    /// Доступны ли динамики статистики с учетом лицензии и если игрок в триале
    /// </summary>
    /// <param name="license"></param>
    /// <param name="trial"></param>
    /// <returns></returns>
    public static bool IsDynamicsEnabled(PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
      // An active trial enables dynamics regardless of the license.
      if (trial != null && trial.IsActive)
      {
        return true;
      }
      if (license != null)
      {
        return license.IsDynamicsEnabled;
      }

      return false;
    }

    /// <summary>
    /// листензией это или нет с учетом триального режима
    /// </summary>
    /// <param name="hand"></param>
    /// <param name="license"></param>
    /// <param name="trial"></param>
    /// <returns></returns>
    public static bool HitsLicense(Hand hand, PokerMasterSubscriptionInfo license, PokerMasterTrialInfo trial)
    {
      if (trial != null && trial.IsActive)
      {
        return true;
      }

      // A null license counts as mining disabled, so only hero hands pass then.
      return hand.HasHero || license?.IsManualMiningEnabled == true;
    }
  }
}
