using System;
using System.Linq;
using Common;
using ClientServerCommon;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import.Helpers;

/// <summary>
/// Provides methods for building tournament summaries and related data structures.
/// </summary>
public class TournamentSummaryBuildHelper
{
    /// <summary>
    /// Provides the player statistics data for tournament summaries.
    /// </summary>
    private readonly IPsdForTournamentSummaryProvider playerStatisticsDataProvider;
    /// <summary>
    /// Repository of tournament information.
    /// </summary>
    private readonly TournamentInfoRepository tournamentInfoRepository;
    /// <summary>
    /// Stores trial information.
    /// </summary>
    private static TrialInfo trialInfo;
    /// <summary>
    /// Store the subscription information.
    /// </summary>
    private static SubscriptionInfo subscriptionInfo;

    public TournamentSummaryBuildHelper(IPsdForTournamentSummaryProvider playerStatisticsDataProvider, TournamentInfoRepository tournamentInfoRepository)
    {
        this.playerStatisticsDataProvider = playerStatisticsDataProvider;
        this.tournamentInfoRepository = tournamentInfoRepository;
    }

    /// <summary>
    /// Builds the tournament summary and catches any exceptions.
    /// </summary>
    /// <param name="summaryData">The tournament summary data.</param>
    /// <param name="markPsdAsChangedByAutoImport">True to mark the player statistics data as changed by auto import, false otherwise.</param>
    public void BuildTournamentSummaryOrCatch(TournamentSummaryParseData summaryData, bool markPsdAsChangedByAutoImport = false)
    {
        // Any exception from building, including a player row with a blank nickname, is logged as
        // a warning and swallowed, so one bad summary does not stop the caller's import loop.
        try
        {
            this.BuildTournamentSummary(summaryData, markPsdAsChangedByAutoImport);
        }
        catch (Exception ex)
        {
            LogSessions.Main.LogExceptionUnique("in BuildTournamentSummary", ex, null, Level.Warning);
        }
    }

    /// <summary>
    /// Builds a tournament summary based on the provided <paramref name="summaryData"/>.
    /// </summary>
    /// <param name="summaryData">The <see cref="TournamentSummaryParseData"/> object containing the data for building the tournament summary.</param>
    /// <param name="markPsdAsChangedByAutoImport">Indicates whether to mark the tournament summaries as changed by auto import.</param>
    public void BuildTournamentSummary(TournamentSummaryParseData summaryData, bool markPsdAsChangedByAutoImport = false)
    {
        // Without trial or subscription permission the summary is dropped silently: nothing is
        // stored and no stats change.
        if (this.HasPermission(summaryData))
        {
            string heroname = ConfigHeronames.I.GetSingleHeroname(summaryData.Room);
            // A blank nickname aborts the whole summary before anything is stored or updated.
            if (summaryData.PlayerDatas.Any(x => string.IsNullOrWhiteSpace(x.Nickname)))
                throw new InvalidOperationException("Nickname can't be null");

            // The summary is stored first; tournamentInfo comes back from this call and is used
            // below to roll back an earlier result for the same tournament.
            this.tournamentInfoRepository.ImportTournamentSummary(summaryData, out var tournamentInfo);

            foreach (PlayerTournamentSummaryParseData player in summaryData.PlayerDatas)
            {
                // In summaries with more than two players only the hero is updated. Everyone is
                // kept when there are at most two players, for satellites, or for a PT4 import
                // with no configured hero name.
                if (!player.IsHero && summaryData.PlayerDatas.Count > 2 && player.Nickname != heroname && (heroname != null || !summaryData.IsImportedFromPT4) && !summaryData.IsSatellite)
                    continue;

                // Load + update stats
                PlayerStatisticsData psd = this.playerStatisticsDataProvider.GetPsd(player.Nickname, summaryData.Room, summaryData.TournamentId);

                // Overwriting hands back the previously stored summary for this tournament id, if
                // any, so its effect can be undone before the new result is added.
                psd.TournamentSummaries.OverwriteSummary(summaryData.TournamentId, player, summaryData.StartDate, out PlayerTournamentSummary summary);

                // The rollback runs only when a previous summary exists and the stored tournament
                // has a buy-in. Prize minus bounties and the money invested are converted from the
                // tournament currency into the currency the player's totals are kept in.
                if (summary != null && tournamentInfo?.BuyIn != null)
                {
                    var currency = tournamentInfo.Currency;
                    var otherCurrency = psd.WinnningsSummary.TournamentsWinData.Currency;

                    psd.WinnningsSummary.TournamentsWinData.RollbackTournament(
                        CurrencyExtensions.ConvertCurrencies(summary.Prize - summary.Bounties, currency, otherCurrency),
                        CurrencyExtensions.ConvertCurrencies(summary.TotalMoneyInvested(tournamentInfo) ?? 0, currency, otherCurrency),
                        0);
                }

                // The buy-in with rake is counted once per entry. For example, 1100 with 3 entries
                // is 3300. The prize and the buy-in are converted into the totals' currency.
                psd.WinnningsSummary.TournamentsWinData.OnFinishedTournament(
                    CurrencyExtensions.ConvertCurrencies(player.Prize, summaryData.Currency, psd.WinnningsSummary.TournamentsWinData.Currency),
                    CurrencyExtensions.ConvertCurrencies(summaryData.BuyInWithRake, summaryData.Currency,
                        psd.WinnningsSummary.TournamentsWinData.Currency) * player.EntriesCount);

                if (markPsdAsChangedByAutoImport)
                    psd.IsChangedByAutoImport = true;

                // In a satellite, processing stops after the hero's row, so rows listed after the
                // hero are not updated.
                if (summaryData.IsSatellite && player.Nickname == heroname)
                    return;
            }
        }
    }

    /// <summary>
    /// Checks if the summary data has permission based on the trial and subscription information.
    /// </summary>
    /// <param name="summaryData">The tournament summary parse data.</param>
    /// <returns>True if the summary data has permission, otherwise false.</returns>
    private bool HasPermission(TournamentSummaryParseData summaryData)
    {
        // The decryptor is fetched on every call, even when the cached trial or subscription info
        // makes it unnecessary.
        var rsaCryptoServiceProvider = Workflow.Get<IEncryptedMessageSender>().Decryptor;

        // Trial and subscription info are static and cached after the first non-null result, so a
        // licence change is not picked up while the process runs. The trial end date is still
        // checked on every call.
        if (trialInfo == null)
            trialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(rsaCryptoServiceProvider);

        if (trialInfo != null && trialInfo.IsActive && trialInfo.DateEnds > DateTime.Now)
            return true;

        subscriptionInfo ??= LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(rsaCryptoServiceProvider);

        // The subscription limit compares the summary's buy-in with a cap in cents, so BuyIn is
        // assumed to be in cents as well. A buy-in equal to the cap is allowed.
        return subscriptionInfo != null && summaryData.BuyIn <= subscriptionInfo.MaxBuyinInCents;
    }

}
