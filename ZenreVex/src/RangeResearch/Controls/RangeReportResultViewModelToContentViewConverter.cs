/*
 * Multi-value WPF converter that builds a read-only result view from four bound values: two
 * statistics objects, a flag saying whether to build anything, and the result view model. In
 * custom-stat mode it builds a preflop or postflop popup view from the report's custom filter,
 * adds a margin and wraps it in a border. In any other mode it hands the view model's statistics
 * data and context to StatisticsViewDataConveter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace ZenreVex.RangeResearch.Controls
{
    /// <summary>
    /// Создает представление для предпросмотра/окна результата (только для чтения)
    /// </summary>
    public class RangeReportResultViewModelToContentViewConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first two values are only cast and never used. The view takes its data from
            // resultVm, and the bindings make WPF call Convert again whenever those values change.
            _ = (StatisticsViewData)values[0];
            _ = (StatisticsViewContext)values[1];
            var shouldCreateView = (bool)values[2];
            var resultVm = (RangeReportResultViewModel)values[3];
            // When the flag is false, no content is produced.
            if (!shouldCreateView)
                return null;

            if (resultVm.IsCustomStatMode)
            {
                // Custom popups cannot be drawn without computed stat data, so a missing StatData
                // is treated as a caller error.
                if (resultVm.StatisticsViewData.StatData is null)
                    throw new InvalidOperationException("resultVm.StatisticsViewData.StatData should be filled until building report result view");

                // The custom filter's type picks the view: a preflop filter gives
                // PreflopStatPopupView, and anything else gives PostflopStatPopupView.
                if (resultVm.Result.Header.Report.CustomFilter.IsPreflopFilter())
                {
                    var view = new PreflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter)
                        .WithMargin(20, 20);

                    return view.PackIntoBorder("#353535", 3);
                }
                else
                {
                    var view = new PostflopStatPopupView(0, resultVm.StatisticsViewData, resultVm.StatisticsViewContext, resultVm.Result.Header.Report.CustomFilter)
                        .WithMargin(20, 20);

                    return view.PackIntoBorder("#353535", 3);
                }
            }
            else
            {
                // The two statistics objects are passed positionally, with null for the target
                // type, parameter and culture.
                return new StatisticsViewDataConveter().Convert(new object[] { resultVm.StatisticsViewData, resultVm.StatisticsViewContext }, null, null, null);
            }
        }

        /// <summary>
        /// Only one-way binding is supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
