using System;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Bet-sizing preset; protobuf tags 1-3 and 5-13 define the wire format, so keep tag numbers
    /// unchanged.
    /// </summary>
    [ProtoContract]
    public class BetSizingOption : IEquatable<BetSizingOption>
    {
        [ProtoMember(1)] public int IdShort;                  //Это id в коде
        [ProtoMember(2)] public string Description;           //Это то, что показываем в списке предустановок
        [ProtoMember(3, IsRequired = true)] public ActionTypes ActionType;
        [ProtoMember(5, IsRequired = true)] public HandStage HandStage;
        [ProtoMember(6)] public Range AmountRange;            //Это размер делается в процентах от пота
        [ProtoMember(7, IsRequired = true)] public bool ToPot;
        [ProtoMember(8)] public bool InBB;                    //Отображаем в BB. К пот-сайзенгу относится только при открытии - коллу и т.д.
        [ProtoMember(9)] public bool ToPrevAction;            //Действие задаётся не через сайзинг к поту, а относительно последнего действия.
        [ProtoMember(10)] public Range StacksizeToXRange;     //Диапазон объемов стеков, к которым применяется данное действие
        [ProtoMember(11)] public bool IsAllin;
        /// <summary>
        /// Because it is a negation, old configs that lack tag 12 read as false and so still allow
        /// all-in after a call.
        /// </summary>
        [ProtoMember(12)] public bool NotAllin;               //Запрет на открытие аллина после колла. Для совместимости со старыми конфигами делаем через отрицание переменной, у новых конфигов должно быть значение true
        [ProtoMember(13)] public bool InM;                    //Отображаем в M. Тоесть бет докидывается до принятого формата кол-ва чипов, к примеру 100M (100 000 000)

        public BetSizingOption WithAmountRange(double left, double right)
        {
            AmountRange = new Range(left, right);
            return this;
        }

        public BetSizingOption SetInBB(bool value = true)
        {
            // BB sizing replaces pot sizing, so ToPot is cleared before InBB is set, even when
            // value is false.
            ToPot = false;
            InBB = value;
            return this;
        }

        public BetSizingOption SetToPrevAction(bool value = true)
        {
            // Sizing relative to the previous action also replaces pot sizing, so ToPot is
            // cleared.
            ToPot = false;
            ToPrevAction = value;
            return this;
        }

        public BetSizingOption WithStackToPrevAction(double from, double to)
        {
            // A stack range only applies to sizing relative to the previous action, so this turns
            // that mode on but leaves ToPot as it is.
            ToPrevAction = true;
            StacksizeToXRange = new Range(from, to);
            return this;
        }

        public bool Equals(BetSizingOption other)
        {
            if (other == null)
            {
                return false;
            }
            // InM is not compared, so presets differing only in InM count as equal.
            if (other.IdShort == IdShort
                && other.Description == Description && other.ActionType == ActionType && other.HandStage == HandStage
                && Equals(other.AmountRange, AmountRange) && other.ToPot == ToPot
                && other.InBB == InBB && other.ToPrevAction == ToPrevAction && Equals(other.StacksizeToXRange, StacksizeToXRange) && other.IsAllin == IsAllin && other.NotAllin == NotAllin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The key holds only ActionType and HandStage, so presets that differ in size share one
        /// key.
        /// </summary>
        public BetSizingOptionKey GetKey()
        {
            return new BetSizingOptionKey { ActionType = ActionType, HandStage = HandStage };
        }
    }
}
