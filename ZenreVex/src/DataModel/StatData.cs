/*
 * Accumulates poker statistic counters for one stat: cases out of opportunities, vs-hero counts,
 * win and showdown counts, and a running profit mean and standard deviation. It also keeps
 * optional detail collections: preflop and postflop diagrams, board groups, next actions, bet
 * sizings and dated buckets. Update feeds one CheckFilterData at a time, AddData merges a whole
 * other StatData, and IncrementExpressionsVariables merges only the plain counters. Detail
 * collections stay null until first needed and are created by the Get methods, so readers of the
 * fields must allow null. protobuf-net serializes the fields by their ProtoMember numbers, which
 * must stay unchanged for stored data to load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.DataView;
using Common;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Основной статистический объект.
    /// </summary>
    [ProtoContract]
    public class StatData
    {
        #region Структуры
        /// <summary>
        /// Totals returned by GetPeriodicalStatData; an all-zero value comes back when no
        /// periodical data exists.
        /// </summary>
        public struct StatDatePreiodicalResult
        {
            /// <summary>
            /// Sum of each bucket's span in whole days, not a count of distinct days.
            /// </summary>
            public int Days;
            public int Cases;
            public int Opps;
            /// <summary>
            /// Smallest StartDate hash across the buckets; zero means no bucket has been seen.
            /// </summary>
            public ushort LatestDateMask;
        }
        #endregion

        #region Объявления переменных
        /// <summary>
        /// Количество Case.
        /// </summary>
        [ProtoMember(1)]
        public int Cases;

        /// <summary>
        /// Количество Opp.
        /// </summary>
        [ProtoMember(2)]
        public int Opportunities;

        /// <summary>
        /// Информация необходимая для построения диаграммы префлоп.
        /// </summary>
        [ProtoMember(3)]
        public PreflopDiagramDataMemoryLight PreflopDiagramData;

        /// <summary>
        /// Информация необходимая для построения диаграммы постфлоп.
        /// </summary>
        [ProtoMember(4)]
        public PostflopDiagramDataMemoryLight PostflopDiagramData;

        /// <summary>
        /// Case.
        /// </summary>
        [ProtoMember(5)]
        public int VsHeroCases;

        /// <summary>
        /// Oop.
        /// </summary>
        [ProtoMember(6)]
        public int VsHeroOpps;

        /// <summary>
        /// Статистика по периодом.
        /// </summary>
        [ProtoMember(7)]
        public List<StatDataPeriodical> StatDatasByPreriod;

        /// <summary>
        /// Статистика по бордам.
        /// </summary>
        [ProtoMember(8)]
        public List<BoardGroupStatData> BoardStatDatas;

        /// <summary>
        /// Статистика по действиям.
        /// </summary>
        [ProtoMember(9)]
        public NextActionStatDataSet NextActionsStatDatas;

        /// <summary>
        /// Выигранные руки.
        /// </summary>
        [ProtoMember(10)]
        public int WonHandCases = 0;

        /// <summary>
        /// Дошли до вскрытия руки.
        /// </summary>
        [ProtoMember(11)]
        public int WentToSdCases = 0;

        /// <summary>
        /// Выиграли рук дошдедших до вскрытия.
        /// </summary>
        [ProtoMember(12)]
        public int WonHandAtSdCases = 0;

        /// <summary>
        /// Оценка бетов.
        /// </summary>
        [ProtoMember(13)]
        public BetSizingDataSet BetSizingDataSet;

        /// <summary>
        /// Profit accumulated by all hands
        /// </summary>
        [ProtoMember(14)]
        public float ActionProfit;

        /// <summary>
        /// Running mean of per-hand profit over non-fold cases, kept by Update and pooled by
        /// AddData; read it together with ActionProfitDispersion and Cases.
        /// </summary>
        [ProtoMember(15)]
        public float ActionProfitAverage;

        /// <summary>
        /// Holds a population standard deviation, not a variance: both StandartDeviation overloads
        /// return a square root.
        /// </summary>
        [ProtoMember(16)]
        public float ActionProfitDispersion;


        /// <summary>
        /// Total AmountWon over hands that were cases; opportunities without a case add nothing.
        /// </summary>
        [ProtoMember(17)]
        public float AmountWon { get; set; }
        #endregion

        #region Методы
        /// <summary>
        /// Добавляет все данные из статистик в текущие.
        /// </summary>
        public StatData AddData(StatData statData)
        {
            // Cases is not added here: the pooled mean and deviation below need the count from
            // before the merge, so it is added at the end.
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            // When this side has no object of its own it stores a Clone instead of the other's
            // instance; otherwise the other's data is added into the existing object.
            if (statData.PreflopDiagramData != null)
            {

                if (PreflopDiagramData == null)
                    PreflopDiagramData = statData.PreflopDiagramData.Clone();
                else
                    PreflopDiagramData.AddData(statData.PreflopDiagramData);
            }

            if (statData.PostflopDiagramData != null)
            {
                if (PostflopDiagramData == null)
                    PostflopDiagramData = statData.PostflopDiagramData.Clone();
                else
                    PostflopDiagramData.AddData(statData.PostflopDiagramData);
            }

            // Board groups are matched by BoardGroupId, and groups found only on the other side
            // are appended as clones.
            if (statData.BoardStatDatas != null)
            {
                if (BoardStatDatas == null)
                    BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
                else
                {
                    foreach (var otherBoardStatData in statData.BoardStatDatas)
                    {
                        var boardStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);
                        if (boardStatData == null)
                            BoardStatDatas.Add(otherBoardStatData.Clone());
                        else
                            boardStatData.AddData(otherBoardStatData);
                    }
                }
            }

            if (statData.NextActionsStatDatas != null)
            {
                if (NextActionsStatDatas == null)
                    NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
                else
                {
                    NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
                }
            }

            if (statData.BetSizingDataSet != null)
            {
                if(this.BetSizingDataSet == null)
                    this.BetSizingDataSet = statData.BetSizingDataSet.Clone();
                else
                {
                    this.BetSizingDataSet.AddData(statData.BetSizingDataSet);
                }
            }

            if (statData.StatDatasByPreriod != null)
            {
                if (StatDatasByPreriod == null)
                {
                    // With no list of its own, this side takes a clone of every bucket from the
                    // other side.
                    StatDatasByPreriod = statData.StatDatasByPreriod.Select(x => x.Clone()).ToList();
                }
                else
                {
                    foreach (var otherStatDataByPeriod in statData.StatDatasByPreriod)
                    {
                        // Buckets are matched only on an equal StartDate, so a bucket that
                        // overlaps but starts on another date is appended as a separate entry.
                        var statDataByPeriod = StatDatasByPreriod.FirstOrDefault(x => x.StartDate == otherStatDataByPeriod.StartDate);
                        if(statDataByPeriod == null)
                        {
                            StatDatasByPreriod.Add(otherStatDataByPeriod.Clone());
                        }
                        else
                        {
                            statDataByPeriod.AddData(otherStatDataByPeriod);
                        }
                    }
                }
            }

            AmountWon += statData.AmountWon;

            // Pooled mean weighted by each side's Cases, e.g. averages 2 over 3 cases and 6 over 1
            // case give (6+6)/4 = 3. With no cases on either side there is nothing to pool, and the
            // mean and spread stay as they are.
            if (statData.Cases + Cases > 0)
            {
                float actionProfitAverage = (statData.ActionProfitAverage * statData.Cases + ActionProfitAverage * Cases) / (statData.Cases + Cases);
                // The deviation is computed before ActionProfitAverage is overwritten, because it
                // needs both old means as well as the new one.
                ActionProfitDispersion = StandartDeviation(ActionProfitDispersion, ActionProfitAverage, Cases, statData.ActionProfitDispersion, statData.ActionProfitAverage, statData.Cases, actionProfitAverage);
                ActionProfitAverage = actionProfitAverage;
            }
            ActionProfit += statData.ActionProfit;
            Cases += statData.Cases;

            return this;
        }

        /// <summary>
        /// Does not add another diagram data and some real stats, only vars that need to
        /// calculate real stats now
        /// </summary>
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            // Only the integer counters are summed; profit, AmountWon, diagrams, board, action,
            // sizing and period data are left untouched, so the mean and deviation do not reflect
            // the added cases.
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;

            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            return this;
        }

        /// <summary>
        /// Records one filter check. Cases and Opportunities are incremented only at the very end,
        /// so code in between sees the count from before this hand; insert and
        /// allowDuplicatesInDiagram are passed straight to the diagrams' AddHand.
        /// </summary>
        public StatData Update(CheckFilterData checkData, bool insert = true, bool allowDuplicatesInDiagram = false)
        {
            // Adds the hand to the preflop or postflop diagram once per bet sizing id, or once
            // under id 0 when there are no ids, so a hand matching several sizings is added
            // several times.
            void addHandToDiagram(List<int> betSizingIds)
            {
                void addHandToDiagramById(int id)
                {
                    if (checkData.IsPreflopFilter)
                    {
                        var preflopDiagramData = GetPreflopDiagramData();
                        preflopDiagramData.AddHand(checkData.PlayerInHand.PocketCards, checkData.Hand.IdInDatabase, insert, checkData.IsVsHero, DateExtensions.ToDateHash(checkData.Hand.DatePlayed), checkData.HitedActionType == ActionTypes.Raise, id, checkData.ActionProfit, checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet, allowDuplicatesInDiagram);
                    }
                    else
                    {
                        var postflopDiagramData = GetPostflopDiagramData();
                        postflopDiagramData.AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups, insert, checkData.IsVsHero, checkData.HitedBoardGroups, DateExtensions.ToDateHash(checkData.Hand.DatePlayed), id, checkData.ActionProfit, checkData.NextVillainsActionType == ActionTypes.Raise || checkData.NextVillainsActionType == ActionTypes.Bet, allowDuplicatesInDiagram);
                    }
                }

                if (betSizingIds != null && betSizingIds.Any())
                {
                    foreach (int id in betSizingIds)
                    {
                        addHandToDiagramById(id);
                    }
                }
                else
                    addHandToDiagramById(0);
            }

            // Returns before any counter changes, so a check that is not an opportunity leaves no
            // trace, including in the periodical buckets.
            if (!checkData.HitCaseOpp.Opp)
                return this;

            // AmountWon needs only a case, while ActionProfit below also needs a hit action.
            if (checkData.HitCaseOpp.Case)
                AmountWon += (float)checkData.AmountWon;

            if (checkData.HitedAction != null)
            {
                if (checkData.HitCaseOpp.Case)
                {
                    ActionProfit += (float)(checkData.ActionProfit);

                    // Folds still add to ActionProfit but are left out of the running mean and
                    // deviation. When Cases is zero, the mean is seeded from ActionProfit, the
                    // accumulated total at that moment.
                    if (checkData.HitedAction.Type != ActionTypes.Fold)
                    {
                        if (Cases == 0)
                        {
                            ActionProfitAverage = ActionProfit;
                            ActionProfitDispersion = 0;
                        }
                        else
                        {
                            // Incremental update with n = Cases before this hand; for example n =
                            // 1, mean 2, deviation 0 and a new profit of 4 give mean 3 and
                            // deviation 1.
                            ActionProfitDispersion = StandartDeviation(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out ActionProfitAverage);
                        }
                    }
                }

                // Preflop diagram entries need known pocket cards and a non-fold action. A
                // non-case hand is added only when the hero's last action in the filter differs
                // from the hit action and the filter builds a second diagram; the ids come from
                // sizing entries that are cases or whose option is a call or a fold.
                if (checkData.IsPreflopFilter && checkData.PlayerInHand.IsCardsKnown && checkData.HitedActionType != ActionTypes.Fold)
                {
                    if (checkData.HitCaseOpp.Case || (checkData.LastHerosActionTypeInFilter != null && checkData.LastHerosActionTypeInFilter != checkData.HitedActionType))
                    {
                        if (checkData.HitCaseOpp.Case || checkData.Filter.BuildSecondDiagram)
                        {
                            addHandToDiagram(checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.Call || x.BetSizingOption.ActionType == ActionTypes.Fold).Select(x => x.Id).ToList());
                        }
                    }
                }

                if (checkData.IsPreflopFilter)
                {
                    var preflopDiagramData = GetPreflopDiagramData();
                    // The raise statistic is counted only where a raise was possible or made,
                    // while the call statistic is counted on every preflop opportunity that has a
                    // hit action.
                    if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
                        preflopDiagramData.IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
                    preflopDiagramData.IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
                }

                //Rest data(Diagram data)
                if (!checkData.IsPreflopFilter && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
                {
                    addHandToDiagram(checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id).ToList());
                }

                //Разделение рук по групппам борда
                if (checkData.HitedBoardGroups != null)
                {
                    foreach (var hitedBoardGroup in checkData.HitedBoardGroups)
                    {
                        // Each hit board group gets its own entry, created on first use;
                        // Opportunites grows by one each time here, since non-opportunities
                        // returned earlier.
                        var boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);
                        boardStatData.Cases += checkData.HitCaseOpp.Case ? 1 : 0;
                        boardStatData.Opportunites += checkData.HitCaseOpp.Opp ? 1 : 0;
                        var nextActionData = boardStatData.GetNextHerosActionsStatData();
                        if (checkData.HitCaseOpp.Case)
                        {
                            boardStatData.ActionProfit += checkData.ActionProfit;
                        }

                        if (checkData.NextHerosActionType.HasValue && checkData.HitCaseOpp.Case)
                        {
                            // The action actually taken gets true in the second argument, and each
                            // analog action type gets false, with Raise skipped when no raise was
                            // possible.
                            nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
                            checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                    nextActionData.Increment(x, false, true);
                            });
                        }
                    }
                }

                // Next-action stats are kept only for case hands whose hit action is not a fold.
                if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.Fold)
                {
                    //Обработка действий героя
                    var heroActionData = GetNextActionStatDatas();
                    if (checkData.NextHerosActionType != null)
                    {
                        // Hero records pass true as the first argument and villain records pass
                        // false; within each, the taken action gets true in the third argument and
                        // analog actions get false.
                        heroActionData.Increment(true, checkData.NextHerosActionType.Value, true, true);
                        checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                        {
                            if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                heroActionData.Increment(true, x, false, true);
                        });
                    }

                    //Обработка действий оппонента
                    if (checkData.NextVillainsActionType != null)
                    {
                        var nextVillainsActionType = checkData.NextVillainsActionType.Value;
                        // When the hero raised or bet and the villain then checks or bets, the
                        // villain is recorded as folding, with call and raise as the alternatives.
                        // The same record is made when no villain action follows, unless the
                        // hero's hit action was an almost all-in call; then nothing is recorded
                        // for the villain.
                        if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet)
                            && (nextVillainsActionType == ActionTypes.Check || nextVillainsActionType == ActionTypes.Bet))
                        {
                            heroActionData.Increment(false, ActionTypes.Fold, true, true);
                            heroActionData.Increment(false, ActionTypes.Call, false, true);
                            heroActionData.Increment(false, ActionTypes.Raise, false, true);
                        } else
                        {
                            heroActionData.Increment(false, nextVillainsActionType, true, true);
                            nextVillainsActionType.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
                                    heroActionData.Increment(false, x, false, true);
                            });
                        }
                    } else if (!(checkData.HitedAction.Type == ActionTypes.Call && checkData.HitedAction.IsAlmostAllin))
                    {
                        heroActionData.Increment(false, ActionTypes.Fold, true, true);
                        heroActionData.Increment(false, ActionTypes.Call, false, true);
                        heroActionData.Increment(false, ActionTypes.Raise, false, true);
                    }
                }

                //Обработка бет сайзингов
                if (checkData.BetSizingData.Count > 0)
                {
                    // Every sizing entry is counted, cases and non-cases alike, together with this
                    // hand's hit action type, the hero's next action and the profit.
                    foreach (var betSizingCheckData in checkData.BetSizingData)
                    {
                        GetOrCreateBetSizingDataSet().Increment(betSizingCheckData.Id, betSizingCheckData.Case, betSizingCheckData.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
                    }
                }

                if (checkData.IsVsHero)
                {
                    // Vs-hero counters grow only for checks flagged IsVsHero, and only inside the
                    // hit-action branch.
                    IncrementVsHeroData(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
                }
            }

            // Runs for every opportunity, even one without a hit action, but only when extra stat
            // is kept for a positive number of days.
            if (checkData.DaysToKeepExtraStat > 0)
            {
                IncrementPeriodicalData(checkData.Hand.DatePlayed, checkData.DaysToKeepExtraStat, checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
            }

            // These counters grow on cases only, so the properties below measure them against
            // Cases, and won-at-showdown against WentToSdCases.
            if (checkData.HitCaseOpp.Case)
            {
                WonHandCases += checkData.PlayerInHand.IsWinner ? 1 : 0;
                WentToSdCases += checkData.PlayerInHand.WentToSd ? 1 : 0;
                WonHandAtSdCases += (checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd) ? 1 : 0;
            }

            IncrementData(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            return this;
        }

        /// <summary>
        /// Adds one measurement to the population mean and standard deviation of n values: the new
        /// deviation is sqrt((n·(desp² + delta²) + (x − newMean)²)/(n + 1)), where delta is the
        /// shift of the mean.
        /// </summary>
        private static float StandartDeviation(double desp, int n, double measurementNew, double averageOld, out float averageNew)
        {
            averageNew = (float)( (1.0 / (n + 1)) * (averageOld * n + measurementNew) );
            double delta = averageNew - averageOld;
            return (float)Math.Sqrt((1.0 / (n + 1)) * ( n * (desp * desp + delta * delta) + Math.Pow(measurementNew - averageNew, 2.0) ));
        }

        /// <summary>
        /// Pools two groups' population deviations as the square root of the combined mean of
        /// squares minus averageNew². For {2} and {4} (deviations 0, means 2 and 4, pooled mean 3)
        /// it gives (4 + 16 − 36 + 18)/2 = 1, so 1. n1 + n2 must be positive, which AddData checks
        /// first.
        /// </summary>
        private static float StandartDeviation(double d1, double averageOld1, int n1, double d2, double averageOld2, int n2, double averageNew)
        {
            return (float)Math.Sqrt((1.0 / (n1 + n2)) * (Math.Pow(d1, 2.0) * n1 + Math.Pow(averageOld1, 2.0) * n1 + Math.Pow(d2, 2.0) * n2 +  Math.Pow(averageOld2, 2.0) * n2 - 2 * averageNew * (n1 * averageOld1 + n2 * averageOld2) + (n1 + n2) * Math.Pow(averageNew, 2.0)));
        }

        /// <summary>
        /// Увеличивает данные периодической статистики на одно попадание.
        /// </summary>
        /// <param name="datePlayed"></param>
        private void IncrementPeriodicalData(DateTime datePlayed, int daysToKeep, bool hitCase, bool hitOpp)
        {
            // The date hash is the key compared against each bucket's StartDate and EndDate.
            ushort dateHash = datePlayed.ToDateHash();

            //Далее если анализируется давно сыгранная рука - данные не добавляются.
            if((DateTime.Now - datePlayed).TotalDays > daysToKeep )
            {
                return;
            }

            // The hit goes to a bucket whose StartDate..EndDate range contains the hash. Otherwise
            // a new bucket starts at this date and spans 2 days when daysToKeep is 7 or less, else
            // 5; for example, daysToKeep 30 gives a bucket ending five days after the hand.
            StatDataPeriodical periodicalData = FindPerdioicalDataForId(dateHash);
            if (periodicalData == null)
            {
                GetStatDatasByPeriod().Add(new StatDataPeriodical()
                {
                    Cases = (ushort)(hitCase ? 1 : 0),
                    Opps = (ushort)(hitOpp ? 1 : 0),
                    StartDate = dateHash,
                    EndDate = dateHash.IncrementDays((ushort)(daysToKeep <= 7? 2 : 5)),
                });

                // Expired buckets are purged only when a new bucket is created.
                RemoveTooOldStatFromMemory(daysToKeep);
                return;
            }

            // Bucket counters are ushort and grow by 0 or 1 per call.
            periodicalData.Cases += (ushort)(hitCase  ? 1 : 0);
            periodicalData.Opps += (ushort)(hitOpp ? 1 : 0);
        }

        /// <summary>
        /// Clears all periodical stat from memory that expired 
        /// </summary>
        private void RemoveTooOldStatFromMemory(int daysToKeep)
        {
            // Now is read once, so every bucket is judged against the same instant; a bucket is
            // removed once its EndDate lies more than daysToKeep days in the past.
            var now = DateTime.Now;
            GetStatDatasByPeriod().RemoveAll(x =>
            {
                return (now - DateExtensions.ToDateTime(x.EndDate)).TotalDays > daysToKeep;
            });
        }

        /// <summary>
        /// Ищет объект периодической статистики по дате сыгранной руки
        /// </summary>
        /// <param name="datePlayedMask">дата за которую запрашивают периодическую статистику</param>
        private StatDataPeriodical FindPerdioicalDataForId(int datePlayedMask)
        {
            // Returns the first covering bucket in list order, or null when none covers the date;
            // it also creates the list if it was null.
            return GetStatDatasByPeriod().FirstOrDefault(x => IntervalExtensions.IsInRange(datePlayedMask, x.StartDate, x.EndDate));
        }

        /// <summary>
        /// Увеличивает данные по бордам на одно попадание.
        /// </summary>
        private void IncrementBoardData(byte boardGroupId, int hitCase, int hitOpp)
        {
            // The group entry is created on first use, even if the cap below then skips the
            // update.
            var boardDataProbe = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroupId, boardGroupId);

            // Stops adding once Opportunites plus hitOpp would reach 0b111111111111111 (32767),
            // leaving both counters unchanged.
            if (boardDataProbe.Opportunites + hitOpp >= 0b111111111111111)
                return;

            boardDataProbe.Cases += (ushort)hitCase;
            boardDataProbe.Opportunites += (ushort)hitOpp;
        }

        /// <summary>
        /// Увеличивает данные на одно попадание.
        /// </summary>
        private void IncrementData(bool hitCase, bool hitOpp)
        {
            Cases += hitCase ? 1 : 0;
            Opportunities += hitOpp ? 1 : 0;
        }

        /// <summary>
        /// Увеличивает данные VsHero на одно попадание.
        /// </summary>
        private void IncrementVsHeroData(bool hitCase, bool hitOpp)
        {
            VsHeroCases += hitCase ? 1 : 0;
            VsHeroOpps += hitOpp ? 1 : 0;
        }

        public bool IsEmpty()
        {
            return (Cases == 0 && Opportunities == 0);
        }

        public bool IsDiagramDataEmpty()
        {
            // True only when neither diagram holds data; a null diagram counts as empty.
            if (this.PreflopDiagramData != null && !PreflopDiagramData.IsEmpty())
                return false;
            return this.PostflopDiagramData == null || PostflopDiagramData.IsEmpty();
        }

        public IEnumerable<int> GetUngroupedHands()
        {
            return new List<int>() { };
        }

        public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
        {
            // Creates the diagram on first request, so a bare call makes the field non-null and a
            // later AddData merges into it instead of cloning.
            if (PreflopDiagramData == null)
                PreflopDiagramData = new PreflopDiagramDataMemoryLight();
            return PreflopDiagramData;
        }

        public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
        {
            if (PostflopDiagramData == null)
                PostflopDiagramData = new PostflopDiagramDataMemoryLight();
            return PostflopDiagramData;
        }

        public double? StatValueDouble()
        {
            // Percentage of cases per opportunity; for example 3 cases in 12 opportunities give
            // 25.0. The result is null rather than zero when there are no opportunities.
            if (Opportunities > 0)
                return (double)Cases / Opportunities * 100;

            return null;
        }
        #endregion

        #region Свойства
        public StatValue StatValue
        {
            get { return StatValueHelper.GetStatValue(Cases, Opportunities); }
        }

        public StatValue WonHandStatValue
        {
            get { return StatValueHelper.GetStatValue(WonHandCases, Cases); }
        }

        public StatValue WentToSdStatValue
        {
            get { return StatValueHelper.GetStatValue(WentToSdCases, Cases); }
        }
        public StatValue WonAtSdStatValue
        {
            // Won at showdown is measured against hands that reached showdown, not against all
            // cases.
            get { return StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases); }
        }
        public StatValue VsHeroStatValue
        {
            get { return StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps); }
        }
        #endregion

        #region Получение данных статистики
        /// <summary>
        /// Получает количество доступных сгенерированных случаев.
        /// </summary>
        public int AvailableHandsCount()
        {
            return 0;
        }

        /// <summary>
        /// Возвращает статистику по датам.
        /// </summary>
        public List<StatDataPeriodical> GetStatDatasByPeriod()
        {
            if (StatDatasByPreriod == null)
            {
                StatDatasByPreriod = new List<StatDataPeriodical>();
            }

            return StatDatasByPreriod;
        }

        /// <summary>
        /// Возвращает статистику по бордам.
        /// </summary>
        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            if (BoardStatDatas == null)
            {
                BoardStatDatas = new List<BoardGroupStatData>();
            }

            return BoardStatDatas;
        }

        public NextActionStatDataSet GetNextActionStatDatas()
        {
            if (NextActionsStatDatas == null)
            {
                NextActionsStatDatas = new NextActionStatDataSet();
            }

            return NextActionsStatDatas;
        }

        /// <summary>
        /// Возвращает данные информации за период.
        /// </summary>
        public StatDatePreiodicalResult GetPeriodicalStatData()
        {
            // A null list yields the same all-zero result as an empty one.
            if (StatDatasByPreriod == null)
                return new StatDatePreiodicalResult();

            var res = new StatDatePreiodicalResult();

            foreach (StatDataPeriodical o in StatDatasByPreriod)
            {
                res.Cases += o.Cases;
                res.Opps += o.Opps;
                // Each bucket adds its EndDate minus StartDate, truncated to whole days.
                res.Days += (int)(o.EndDate.ToDateTime() - o.StartDate.ToDateTime()).TotalDays;

                // Keeps the smallest StartDate; the zero check lets the first bucket set it.
                if (res.LatestDateMask > o.StartDate || res.LatestDateMask == 0)
                    res.LatestDateMask = o.StartDate;
            }

            return res;
        }

        public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            // Unlike GetBoardStatDatas, this never creates anything and returns null when the list
            // or the group is missing.
            if (BoardStatDatas == null)
                return null;

            return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
        }

        public BetSizingDataSet GetOrCreateBetSizingDataSet()
        {
            if (BetSizingDataSet == null)
                BetSizingDataSet = new BetSizingDataSet();
            return BetSizingDataSet;
        }

        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true, bool excludeIfFacedRaiseOrBet = false)
        {
            // Returns null when there is no postflop diagram or the filter selects no postflop
            // groups; otherwise the proxy is built for those groups and given a back-reference to
            // this StatData.
            if (PostflopDiagramData != null && filter.GetPostflopGroupsIds().Count > 0)
            {
                PostflopDiagramDataProxy pdd = PostflopDiagramData.GetDataForGroups(filter.GetPostflopGroupsIds(), handFilter, toSort, excludeIfFacedRaiseOrBet);
                pdd.StatData = this;
                return pdd;
            }
            return null;
        }
        #endregion
    }
}
