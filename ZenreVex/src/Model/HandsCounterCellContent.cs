/*
 * Cell content that shows a hand count for the filter given by FilterId, with its own font and
 * alignment. The font is kept in a templatable wrapper: FontOptions reads the wrapper's value and
 * writes a custom value, creating the wrapper on first write. Alignments are stored as ints behind
 * enum-typed properties.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;
using System.Windows;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject, IFilterContainer, IHasFontOptions, IHasTemplatableFontOptions,
                                           IAlignable, IShouldBeShownAfterFold
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        /// <summary>
        /// IsRequired makes protobuf write the alignment even at its default value, so it survives
        /// a round trip. Kept as numbers, as in StatsTableCell.
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        private int horizontalAlignment;

        [ProtoMember(4, IsRequired = true)]
        private int verticalAlignment;

        /// <summary>
        /// The getter casts the stored int straight to the enum, so an int read from data comes
        /// back even if it matches no named value.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return (HorizontalAlignment)horizontalAlignment; }
            set { horizontalAlignment = (int)value; }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return (VerticalAlignment)verticalAlignment; }
            set { verticalAlignment = (int)value; }
        }

        public override string ToString()
        {
            // For example, this gives "HC:" followed by the filter name, or "HC:not found" when
            // the id resolves to no filter.
            return "HC:" + (FilterId.GetEntity<Filter>()?.Name ?? "not found");
        }

        #region IHasTemplatableFontOptions

        public FontOptions FontOptions
        {
            // Returns null while no wrapper has been set or deserialized.
            get { return TemplatableFontOptions?.Value; }
            set
            {
                if (TemplatableFontOptions == null)
                    TemplatableFontOptions = new Templatable<FontOptions>();

                TemplatableFontOptions.SetCustomValue(value);
            }
        }

        #endregion
    }
}
